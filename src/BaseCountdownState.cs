/*
 * Shows a timed countdown before a drive begins. Activation fills the target hint and sets its
 * visibility from the state data, then starts the Countdown coroutine, which ticks once per second
 * and finally moves the state machine to the drive state with a new session. The hint names either
 * the leaderboard score for the selected level, once every spinner car is owned, or the points
 * still needed for the next car.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// State handles the countdown display before entering the drive state.
/// </summary>
public class BaseCountdownState : StateWithData<BaseCountdownState.Data>
{
	/// <summary>
	/// Both the first digit shown and the number of one-second ticks; 3 shows 3, 2, 1, 0 over about
	/// three seconds.
	/// </summary>
	private const int CONTINUE_COUNTDOWN = 3;

	[SerializeField]
	private CountdownUI countdownUI;

	protected override void OnActivate()
	{
		countdownUI.SetTarget(GetNextTarget());
		countdownUI.SetTargetVisible(stateData.ShowTarget);
		StartCoroutine(Countdown());
	}

	/// <summary>
	/// Builds the hint as "text: value" with the value in red. With cars still locked, the value is
	/// the next car's requirement minus leftover points: 5000 required and 1200 left over gives
	/// 3800.
	/// </summary>
	private string GetNextTarget()
	{
		var allcarsowned = Car.Instance.AllCarsInSpinnerOwned();
		float missing = 0;
		string hinttext = string.Empty;

		if (allcarsowned)
		{
			missing = Score.Instance.GetLevelLeaderboardData(PlayerData.SelectedLevel).Score;
			hinttext = Localization.Instance.LocalizationModel.GetText("score-neededforhighscore");
		}
		else
		{
			hinttext = Localization.Instance.LocalizationModel.GetText("score-car-required");
			var leftToUnlockNextCar = Car.Instance.GetRequiredScoreToUnlock(Car.Instance.FirstUnavailableCar());
			missing = leftToUnlockNextCar - PlayerData.LeftOverPoints;
		}

		return string.Format("{0}: {1}", hinttext, missing.ScoreToString().WrapInColor("red"));
	}

	protected override void OnActiveUpdate()
	{
	}

	protected override void OnDeactivate()
	{
		countdownUI.SetActive(false);
	}

	private IEnumerator Countdown()
	{
		// The first digit is set before the loop, so the loop only shows the digits below it.
		countdownUI.SetTimer(CONTINUE_COUNTDOWN.ToString());
		countdownUI.SetActive(true);
		for (int i = CONTINUE_COUNTDOWN - 1; i >= 0; i--)
		{
			Audio.Instance.PlayFMOD("UI/TimerCount");
			yield return new WaitForSeconds(1f);
			countdownUI.SetTimer(i.ToString());
		}
		// Reached only after the last wait; a new drive session is always requested here.
		stateMachine.GotoState<BaseDriveState, BaseDriveState.Data>(new BaseDriveState.Data { StartNewSession = true });
	}

	/// <summary>
	/// The data that this state uses
	/// </summary>
	public class Data : StateData
	{
		public bool ShowTarget;
	}
}
