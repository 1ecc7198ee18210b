/*
 * Sets up an unscored free-roam session. Every player's marker is shown, and each player's stunt
 * multiplier increases and combo ends are passed on to the arena effects. A car-to-car hit crashes
 * the car that was hit. The end ranking lists all players with empty scores and equal sort values.
 * OnActivate and OnDeactivate have to run in pairs so that each player's stunt handlers are added
 * and removed once.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FreeroamMultiplayerGameMode", menuName = "Multiplayer Game Mode/Freeroam")]
public class FreeroamMultiplayerGameMode : BaseMultiplayerGameMode
{
	private void OnEnable()
	{
		Mode = MultiplayerModeName.Freeroam;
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

	protected override void OnDeactivate()
	{
		for (int i = 0; i < PlayerData.PlayerCount; i++)
		{
			VehicleParent player = carManager.GetVehicleParent(i);
			// Removes the same handlers OnActivate added, so a later activation does not stack a
			// second copy.
			player.StuntDetect.OnMultiplierIncreased -= OnMultiplierIncreased;
			player.StuntDetect.OnComboEnded -= OnComboEnded;
		}
	}

	private void OnMultiplierIncreased(int playerId, int increment, int currentMultiplier)
	{
		Singleton<ArenaEffectsManager>.Instance.ReportMultiplier(playerId, currentMultiplier);
	}

	private void OnComboEnded(int playerId, bool success)
	{
		Singleton<ArenaEffectsManager>.Instance.ResetMultiplier(playerId, success);
	}

	public override string GetPlayerScore(int playerID)
	{
		return string.Empty;
	}

	public override void HandlePlayerCollision(int hittingPlayer, int hitPlayer)
	{
		VehicleParent hit = carManager.GetVehicleParent(hitPlayer);
		hit.SetCrashing(true, crashedByPlayer: true);
	}

	protected override System.Collections.Generic.List<MultiplayerRankingData> CalculateEndScores()
	{
		// Combos still running are ended before the ranking is built.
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
				DisplayScoreString = string.Empty,
				SortOnScore = 0f
			});
		}
		// No sort is applied, and with every SortOnScore at 0 players stay in index order.
		return rankInfo;
	}
}
