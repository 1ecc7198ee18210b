using Rekt.Challenges;
using UnityEngine;

/// <summary>
/// An obstacle made of trigger checkpoints (its ObstacleCheckPoint children). The first checkpoint a car
/// passes starts the obstacle and keeps that car's streak going; when the car has passed them all within
/// timeToComplete seconds it scores the obstacle and raises its multiplier. Running out of time, crashing or
/// a level reset clears the progress.
/// </summary>
public class CheckPointObstacle : ResetObject
{
	/// <summary>
	/// Name of the obstacle in the stunt texts (localized as "obstacle-" + name)
	/// </summary>
	[SerializeField]
	private string obstacleName = "checkpoint";
	[SerializeField]
	private ChallengeActionType actionType = ChallengeActionType.Unknown;
	[SerializeField]
	private int score = 10;
	[SerializeField]
	private bool multiplyByVelocity = true;
	[SerializeField]
	private int multiplierIncrement = 1;
	[SerializeField]
	private float timeToComplete = 5f;

	private ObstacleCheckPoint[] checkpoints;
	private VehicleParent takingVehicle;
	private float startTime;
	private bool inProgress;

	public override void Reset()
	{
		ClearProgress();
	}

	public override void Save()
	{
	}

	public void CheckpointHit(VehicleParent vp, ObstacleCheckPoint checkpoint)
	{
		if (takingVehicle != null && takingVehicle != vp)
		{
			// Another car is taking the obstacle: this pass does not count
			checkpoint.isHit = false;
			return;
		}

		if (takingVehicle == null)
		{
			takingVehicle = vp;
			startTime = Time.time;
			inProgress = true;
			vp.StuntDetect.IsTakingCheckpoint(true);
		}

		foreach (ObstacleCheckPoint point in checkpoints)
		{
			if (!point.isHit)
			{
				return;
			}
		}

		Complete();
	}

	private void Awake()
	{
		checkpoints = GetComponentsInChildren<ObstacleCheckPoint>(true);
	}

	private void Update()
	{
		if (takingVehicle == null)
		{
			if (inProgress)
			{
				// The car that was taking the obstacle is gone
				ClearProgress();
			}
			return;
		}

		if (Time.time - startTime > timeToComplete || takingVehicle.Crashing)
		{
			ClearProgress();
		}
	}

	private void Complete()
	{
		VehicleParent vp = takingVehicle;
		ClearProgress();

		vp.StuntDetect.ObstacleHit(obstacleName, actionType, score, multiplyByVelocity);

		if (multiplierIncrement > 0)
		{
			vp.StuntDetect.IncreaseMultiplier(multiplierIncrement);
		}
	}

	private void ClearProgress()
	{
		if (takingVehicle != null)
		{
			takingVehicle.StuntDetect.IsTakingCheckpoint(false);
		}

		takingVehicle = null;
		inProgress = false;

		if (checkpoints != null)
		{
			foreach (ObstacleCheckPoint point in checkpoints)
			{
				point.isHit = false;
			}
		}
	}
}
