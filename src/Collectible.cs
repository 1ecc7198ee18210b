using Rekt.Challenges;
using UnityEngine;

/// <summary>
/// A pickup placed in a level (a clock, a letter). The first car to drive through it collects it: the
/// pickup switches itself off, so only the ones left stay active, and its challenge action (if any) is
/// reported to StuntManager for that car's player. Reset (on a level reset) brings it back.
/// </summary>
public class Collectible : ResetObject
{
	public enum Type
	{
		Clock,
		Letter,
	}

	[SerializeField]
	private Type subject;
	/// <summary>
	/// Counted for challenges when collected (Unknown: nothing is reported)
	/// </summary>
	[SerializeField]
	private ChallengeActionType action = ChallengeActionType.Unknown;

	public Type Subject
	{
		get { return subject; }
	}

	public override void Reset()
	{
		gameObject.SetActive(true);
	}

	public override void Save()
	{
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!gameObject.activeInHierarchy || !other.CompareTag("Car"))
		{
			return;
		}

		VehicleParent vehicle = other.GetComponentInParent<VehicleParent>();
		if (vehicle == null)
		{
			return;
		}

		gameObject.SetActive(false);

		if (action != ChallengeActionType.Unknown)
		{
			StuntManager.NotifyStunt(vehicle.PlayerID, action, 1);
			StuntManager.NotifyStuntComplete(vehicle.PlayerID, action);
		}
	}
}
