using UnityEngine;

/// <summary>
/// The results screen at the end of a timed run. It shows the score screen, awards the cars the run's score has
/// won, and on leaving saves the scores and clears the session values for the next run.
/// </summary>
public class ScoreState : StateWithData<ScoreState.Data>
{
	public class Data : StateData
	{
		public bool CompletedAllChallenges;
	}

	[SerializeField]
	private GameStateMachine gameStateMachine;

	[SerializeField]
	private LevelDataLibrary levelDataLibrary;

	[SerializeField]
	private ScoreUI scoreUI;

	[SerializeField]
	private Score score;

	[SerializeField]
	private Car car;

	/// <summary>Set while the spinner is open over the results, which stay as they are until it is closed.</summary>
	private bool spinning;

	protected override void OnActivate()
	{
		scoreUI.OnRetryClicked += OnRetryClicked;
		scoreUI.OnExitClicked += OnExitClicked;
		scoreUI.OnSpinClicked += OnSpinClicked;
		// The screen's next-target bar reads the next car and the carried-over points as it is shown, so the cars
		// are awarded only after that; its new-car icon shows them once the bar has filled.
		scoreUI.SetActive(true);
		if (!spinning)
		{
			AwardCarsWonByScore();
		}
		spinning = false;
	}

	protected override void OnDeactivate()
	{
		scoreUI.OnRetryClicked -= OnRetryClicked;
		scoreUI.OnExitClicked -= OnExitClicked;
		scoreUI.OnSpinClicked -= OnSpinClicked;
		if (spinning)
		{
			return;
		}
		scoreUI.SetActive(false);
		// Hiding the screen stops its count-up, which would have saved the scores at its end. Saving first keeps
		// the run's bests; clearing the session values then lets the next run start from zero.
		score.SaveScores();
		score.SetHighscores();
		PlayerData.ForceWrite();
	}

	protected override void OnActiveUpdate()
	{
	}

	/// <summary>
	/// The run's score, added to the points carried over from earlier runs, can win the next car; a high enough
	/// score in this one run wins the cars that ask for a single-run score.
	/// </summary>
	private void AwardCarsWonByScore()
	{
		float runScore = score.GetLevelLeaderboardData(PlayerData.SelectedLevel).SessionScore;
		car.WinNextCarIfScoreIsHighEnough(runScore + PlayerData.LeftOverPoints);
		car.CheckSingleRunScoreCars(runScore);
	}

	private void OnRetryClicked()
	{
		stateMachine.GotoState<BaseResetLevelState>();
	}

	private void OnSpinClicked()
	{
		spinning = true;
		stateMachine.GotoState<SpinnerState, SpinnerState.Data>(new SpinnerState.Data
		{
			Back = () => stateMachine.GotoState<ScoreState, ScoreState.Data>(stateData)
		});
	}

	private void OnExitClicked()
	{
		LoadLevelState.Data data = new LoadLevelState.Data();
		data.LevelName = levelDataLibrary.GetSinglePlayerLevelToLoad();
		data.ContinueAction = car.AnyUnlockable() ? LoadLevelState.ContinueAction.GotoMenuWithUnlockablePopup : LoadLevelState.ContinueAction.GotoMenu;
		gameStateMachine.GotoState<LoadLevelState, LoadLevelState.Data>(data);
	}
}
