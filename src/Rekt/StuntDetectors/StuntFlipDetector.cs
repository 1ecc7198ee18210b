using System.Collections.Generic;
using System.Text;
using Rekt.Challenges;
using UnityEngine;

namespace Rekt.StuntDetectors
{
	/// <summary>
	/// Detects flips, spins and rolls while no wheel touches the ground. The car's angular velocity (in its own
	/// space) is matched against each Stunt's axis; the degrees turned about a matching axis add up, and every
	/// full angleThreshold is one stunt: it scores (with the high, fakie and inverted bonuses), raises the combo
	/// multiplier and is reported to StuntManager. The score is banked into the streak when the car lands on
	/// its wheels; a crash drops it.
	/// </summary>
	public class StuntFlipDetector : BaseStuntDetector
	{
		/// <summary>
		/// The stunts of the current air time, for the HUD
		/// </summary>
		[HideInInspector]
		public StringBuilder flipCurrentStringBuilder = new StringBuilder();
		/// <summary>
		/// The landed stunts of the current streak, for the combo list
		/// </summary>
		[HideInInspector]
		public StringBuilder flipStreakStringBuilder = new StringBuilder();

		/// <summary>
		/// Rotation slower than this (radians per second) does not count
		/// </summary>
		[SerializeField]
		private float minAngularSpeed = 0.5f;

		private const string Separator = " + ";

		/// <summary>
		/// Degrees turned toward each stunt during the current air time
		/// </summary>
		private float[] progress = new float[0];
		/// <summary>
		/// Score of the stunts of the current air time, not banked yet
		/// </summary>
		private float flipScore;
		private bool airborne;
		private int currentFlips;
		private int currentSpins;

		// The stunts of the current air time, one entry per text, with how often each was done
		private readonly List<string> airLabels = new List<string>();
		private readonly List<int> airLabelCounts = new List<int>();

		// The amount last reported to StuntManager per action type that was not completed yet
		private readonly Dictionary<ChallengeActionType, int> pendingAmounts = new Dictionary<ChallengeActionType, int>();

		/// <summary>
		/// Flips and rolls landed or done in the current streak
		/// </summary>
		public int CurrentFlips
		{
			get { return currentFlips; }
		}

		/// <summary>
		/// Spins done in the current streak
		/// </summary>
		public int CurrentSpins
		{
			get { return currentSpins; }
		}

		/// <summary>
		/// Score of the stunts of the current air time that is not yet in the streak
		/// </summary>
		public float FlipScore
		{
			get { return flipScore; }
		}

		/// <summary>
		/// Follows the rotation while the car is in the air, and banks the stunts when it lands
		/// </summary>
		public void DetectFlips()
		{
			if (vp.groundedWheels == 0 && !vp.Grinding)
			{
				airborne = true;
				TrackRotation();
			}
			else if (airborne)
			{
				airborne = false;
				Land();
			}
		}

		/// <summary>
		/// Drops the stunts of the current air time without banking them
		/// </summary>
		public void ResetFlip()
		{
			airborne = false;
			ClearAirTime();
		}

		/// <summary>
		/// Clears the stunts and counts of the streak
		/// </summary>
		public void EndStreak()
		{
			ClearAirTime();
			currentFlips = currentSpins = 0;
			flipStreakStringBuilder.Length = 0;
		}

		private void TrackRotation()
		{
			Stunt[] stunts = StuntManager.StuntsStatic;
			if (stunts == null || stunts.Length == 0)
			{
				return;
			}

			if (progress.Length != stunts.Length)
			{
				progress = new float[stunts.Length];
			}

			Vector3 angularVelocity = vp.localAngularVel;
			float speed = angularVelocity.magnitude;
			if (speed < minAngularSpeed)
			{
				return;
			}

			Vector3 direction = angularVelocity / speed;
			float degrees = speed * Mathf.Rad2Deg * Time.fixedDeltaTime;

			for (int i = 0; i < stunts.Length; i++)
			{
				Stunt stunt = stunts[i];
				if (stunt == null || stunt.angleThreshold <= 0f)
				{
					continue;
				}

				if (Vector3.Dot(direction, stunt.rotationAxis.normalized) < stunt.precision)
				{
					continue;
				}

				progress[i] += degrees;
				if (progress[i] >= stunt.angleThreshold)
				{
					progress[i] -= stunt.angleThreshold;
					CompleteStunt(stunt);
				}
			}
		}

		private void CompleteStunt(Stunt stunt)
		{
			float score = stunt.scoreRate * StuntManager.FlipScoreRateStatic;
			string label = stunt.localizedName;

			if (vp.upDot < 0f)
			{
				score *= Bonus(StuntManager.InvertedMultiplierStatic);
				label = stunt.localizedInvertedAdjective + " " + label;
			}

			if (parent.FakieJump)
			{
				score *= Bonus(StuntManager.FakieMultiplierStatic);
				label = stunt.localizedFakieAdjective + " " + label;
			}

			if (parent.HighJump)
			{
				score *= Bonus(StuntManager.BigAirMultiplierStatic);
				label = stunt.localizedBigAirAdjective + " " + label;
			}

			flipScore += score;

			if (IsSpin(stunt.type))
			{
				currentSpins++;
			}
			else
			{
				currentFlips++;
			}

			parent.DoneStunts.Add(stunt);

			int amount;
			pendingAmounts.TryGetValue(stunt.type, out amount);
			amount++;
			pendingAmounts[stunt.type] = amount;
			StuntManager.NotifyStunt(vp.PlayerID, stunt.type, amount);

			if (engine)
			{
				engine.boost += stunt.boostAdd;
			}

			if (stunt.multiplier > 0)
			{
				parent.IncreaseMultiplier(stunt.multiplier);
			}

			int index = airLabels.IndexOf(label);
			if (index == -1)
			{
				airLabels.Add(label);
				airLabelCounts.Add(1);
			}
			else
			{
				airLabelCounts[index]++;
			}

			if (makeStrings)
			{
				flipCurrentStringBuilder.Length = 0;
				AppendAirTime(flipCurrentStringBuilder);
			}
		}

		private void Land()
		{
			if (airLabels.Count > 0)
			{
				parent.StreakScore += flipScore;

				foreach (ChallengeActionType type in pendingAmounts.Keys)
				{
					StuntManager.NotifyStuntComplete(vp.PlayerID, type);
				}
				pendingAmounts.Clear();

				if (makeStrings)
				{
					if (flipStreakStringBuilder.Length > 0)
					{
						flipStreakStringBuilder.Append(Separator);
					}
					AppendAirTime(flipStreakStringBuilder);
				}
			}

			ClearAirTime();
		}

		private void ClearAirTime()
		{
			flipScore = 0f;
			airLabels.Clear();
			airLabelCounts.Clear();
			flipCurrentStringBuilder.Length = 0;

			for (int i = 0; i < progress.Length; i++)
			{
				progress[i] = 0f;
			}
		}

		private void AppendAirTime(StringBuilder builder)
		{
			for (int i = 0; i < airLabels.Count; i++)
			{
				if (i > 0)
				{
					builder.Append(Separator);
				}

				builder.Append(airLabels[i]);

				if (airLabelCounts[i] > 1)
				{
					builder.Append(" x").Append(airLabelCounts[i]);
				}
			}
		}

		private static float Bonus(float multiplier)
		{
			return multiplier > 0f ? multiplier : 1f;
		}

		private static bool IsSpin(ChallengeActionType type)
		{
			return type == ChallengeActionType.DoSpinLeft
				|| type == ChallengeActionType.DoSpinRight
				|| type == ChallengeActionType.DoSpinAny;
		}
	}
}
