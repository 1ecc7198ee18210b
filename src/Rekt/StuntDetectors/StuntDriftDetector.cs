using System.Text;
using Rekt.Challenges;
using UnityEngine;

namespace Rekt.StuntDetectors
{
	/// <summary>
	/// Detects drifting: the car slides sideways on its wheels faster than minSideSpeed. Slides that follow
	/// each other within StuntManager's drift connect delay form one drift. While drifting, the drift scores
	/// by the sideways speed, fills the boost gauge and reports its distance to StuntManager; when it ends,
	/// its score goes into the streak.
	/// </summary>
	public class StuntDriftDetector : BaseStuntDetector
	{
		/// <summary>
		/// Whether the car is drifting (or between two slides of one drift)
		/// </summary>
		[HideInInspector]
		public bool IsDrifting;
		/// <summary>
		/// Gives the string needed in the job list
		/// </summary>
		[HideInInspector]
		public string DriftStreakString;
		/// <summary>
		/// Gives the string needed in the HUD
		/// </summary>
		[HideInInspector]
		public StringBuilder DriftCurrentStringBuilder = new StringBuilder();

		/// <summary>
		/// Sideways speed in meters per second above which the car drifts
		/// </summary>
		[SerializeField]
		private float minSideSpeed = 5f;
		/// <summary>
		/// Wheels that must touch the ground for a slide to count as a drift
		/// </summary>
		[SerializeField]
		private int minGroundedWheels = 2;

		/// <summary>
		/// Distance of the current drift
		/// </summary>
		private float driftDist;
		/// <summary>
		/// Distance of the drifts of the current streak
		/// </summary>
		private float driftStreakDist;
		/// <summary>
		/// Score of the current drift
		/// </summary>
		private float driftScore;
		/// <summary>
		/// Time since the car last slid
		/// </summary>
		private float gapTime;

		// The drift amount last reported to StuntManager and not completed yet, and the part of it that
		// came from drifts cut short (so the next report still counts on from it)
		private int reportedAmount;
		private int carriedAmount;

		private string driftText;

		public override void OnInit()
		{
			driftText = Localization.Instance.StuntsModel.GetText("drift");
		}

		/// <summary>
		/// Score of the current drift that is not yet in the streak
		/// </summary>
		public float DriftScore
		{
			get { return driftScore; }
		}

		/// <summary>
		/// Stops the current drift without banking it
		/// </summary>
		public void ResetDrift()
		{
			IsDrifting = false;
			driftDist = 0;
			driftScore = 0;
			gapTime = 0;
			carriedAmount = reportedAmount;
			DriftCurrentStringBuilder.Length = 0;
		}

		/// <summary>
		/// Clears the drift distance and texts of the streak
		/// </summary>
		public void EndStreak()
		{
			driftDist = driftStreakDist = 0;
			driftScore = 0;
			carriedAmount = reportedAmount;
			DriftStreakString = string.Empty;
			DriftCurrentStringBuilder.Length = 0;
		}

		/// <summary>
		/// Checks if the car is drifting, and banks the drift when it has ended
		/// </summary>
		public void DetectDrift()
		{
			bool sliding = !vp.Grinding
				&& vp.groundedWheels >= minGroundedWheels
				&& Mathf.Abs(vp.localVelocity.x) > minSideSpeed;

			if (sliding)
			{
				gapTime = 0;
				IsDrifting = true;

				driftDist += vp.velMag * Time.fixedDeltaTime;
				driftScore += StuntManager.DriftScoreRateStatic * Mathf.Abs(vp.localVelocity.x) * Time.timeScale;

				if (engine)
				{
					// Add to the boost gauge
					engine.boost += StuntManager.DriftBoostAddStatic * Time.timeScale * 0.01f;
				}

				if (makeStrings)
				{
					DriftStreakString = driftText + ": " + NumberFormat.ScoreToString(driftStreakDist + driftDist) + "m";
					if (DriftCurrentStringBuilder.Length == 0)
					{
						DriftCurrentStringBuilder.Append(" ").Append(driftText);
					}
				}

				reportedAmount = carriedAmount + (int)driftDist;
				StuntManager.NotifyStunt(vp.PlayerID, ChallengeActionType.DoDrift, reportedAmount);
				return;
			}

			if (driftDist > 0 || driftScore > 0)
			{
				gapTime += Time.fixedDeltaTime;
				if (gapTime <= StuntManager.DriftConnectDelayStatic)
				{
					// Between two slides of the same drift
					return;
				}

				EndDrift();
			}

			IsDrifting = false;
		}

		private void EndDrift()
		{
			parent.StreakScore += driftScore;
			driftStreakDist += driftDist;
			driftDist = 0;
			driftScore = 0;
			gapTime = 0;

			DriftCurrentStringBuilder.Length = 0;

			StuntManager.NotifyStuntComplete(vp.PlayerID, ChallengeActionType.DoDrift);
			reportedAmount = carriedAmount = 0;
		}
	}
}
