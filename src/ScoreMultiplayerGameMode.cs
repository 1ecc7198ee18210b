/*
 * Runs a score attack. Every marker is shown, each player's stunt multiplier changes and combo
 * ends drive the arena effects, and a car-to-car hit crashes the car that was hit. While a streak
 * is active, the HUD shows the running streak above the total. At the end, open combos are closed
 * and players are ranked by total stunt score, highest first.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ScoreMultiplayerGameMode", menuName = "Multiplayer Game Mode/Score")]
public class ScoreMultiplayerGameMode : BaseMultiplayerGameMode
{
	private void OnEnable()
	{
		Mode = MultiplayerModeName.ScoreAttack;
	}

	protected override void OnActivate()
	{
		carManager.SetAllPlayerMarkersVisible(true);

		for (int i = 0; i < PlayerData.PlayerCount; i++)
		{
			VehicleParent player = carManager.GetVehicleParent(i);
			player.StuntDetect.OnMultiplierIncreased += OnMultiplierIncreased;
			player.StuntDetect.OnComboEnded += OnComboEnded;
		}
	}

	private void OnComboEnded(int playerId, bool success)
	{
		Singleton<ArenaEffectsManager>.Instance.ResetMultiplier(playerId, success);
	}

	protected override void OnDeactivate()
	{
		// Removes the per-player handlers added in OnActivate so that re-activation does not stack
		// them.
		for (int i = 0; i < PlayerData.PlayerCount; i++)
		{
			VehicleParent player = carManager.GetVehicleParent(i);
			player.StuntDetect.OnMultiplierIncreased -= OnMultiplierIncreased;
			player.StuntDetect.OnComboEnded -= OnComboEnded;
		}
	}

	public override string GetPlayerScore(int playerID)
	{
		VehicleParent player = carManager.GetVehicleParent(playerID);
		// With an active streak the score has two lines, streak on top and total below; otherwise
		// only the total is shown.
		if (player.StuntDetect.StreakScore > 0)
		{
			return player.StuntDetect.FormattedStreakScore + "\n" + NumberFormat.ScoreToString(player.StuntDetect.TotalScore);
		}
		return NumberFormat.ScoreToString(player.StuntDetect.TotalScore);
	}

	public override void HandlePlayerCollision(int hittingPlayer, int hitPlayer)
	{
		VehicleParent hit = carManager.GetVehicleParent(hitPlayer);
		hit.SetCrashing(true, crashedByPlayer: true);
	}

	protected override System.Collections.Generic.List<MultiplayerRankingData> CalculateEndScores()
	{
		// Open combos are ended before TotalScore is read for ranking.
		carManager.EndComboForCurrentVehicles();
		System.Collections.Generic.List<MultiplayerRankingData> rankInfo = new System.Collections.Generic.List<MultiplayerRankingData>();

		for (int i = 0; i < PlayerData.PlayerCount; i++)
		{
			rankInfo.Add(new MultiplayerRankingData
			{
				RankHeader = rankHeader,
				PlayerHeader = playerHeader,
				ScoreHeader = scoreHeader,
				Player = i,
				DisplayScoreString = NumberFormat.ScoreToString(carManager.GetVehicleParent(i).StuntDetect.TotalScore),
				SortOnScore = carManager.GetVehicleParent(i).StuntDetect.TotalScore,
				ScoreToCombine = carManager.GetVehicleParent(i).StuntDetect.TotalScore
			});
		}

		// Descending sort, so e.g. 12000 ranks above 8000; ScoreToCombine is the raw total.
		rankInfo.Sort((i1,i2) => i2.SortOnScore.CompareTo(i1.SortOnScore));
		return rankInfo;
	}

	private void OnMultiplierIncreased(int playerId, int increment, int currentMultiplier)
	{
		Singleton<ArenaEffectsManager>.Instance.ReportMultiplier(playerId, currentMultiplier);
	}
}
