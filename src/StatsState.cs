using UnityEngine;

/// <summary>
/// The stats: the best air time, height, flips, spins and combo, and the career totals, as the save holds them.
/// </summary>
public class StatsState : State
{
	[SerializeField]
	private StatsUI statsUI;

	[SerializeField]
	private Score score;

	protected override void OnActivate()
	{
		statsUI.OnBackTapped += OnBackTapped;
		score.LoadScores();
		statsUI.SetActive(true);
		statsUI.SetStats(score.StatsLeaderboardData, score.CareerStatsData);
	}

	protected override void OnDeactivate()
	{
		statsUI.OnBackTapped -= OnBackTapped;
		statsUI.SetActive(false);
	}

	protected override void OnActiveUpdate()
	{
	}

	private void OnBackTapped()
	{
		stateMachine.GotoState<MenuState, MenuState.Data>(new MenuState.Data
		{
			MenuCarSpawnPosition = MenuCar.SpawnPosition.Standing
		});
	}
}
