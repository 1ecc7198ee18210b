/*
 * Plays the single-player game-over sequence as a coroutine. It ends combos, fixes the camera and
 * removes control, then finalizes and shows the score. Over the next two seconds it turns off
 * stunt detection and stops the replay. After that it either waits for a continue tap that opens
 * an interstitial ad, or goes straight to the debrief. A finished or failed ad both lead to the
 * debrief.
 */
using System.Collections;
using UnityEngine;

public class GameOverState : State
{
	[SerializeField]
	private Replay replay;

	[SerializeField]
	private Car car;

	[SerializeField]
	private Score score;

	[SerializeField]
	private CameraManager cameraManager;

	[SerializeField]
	private GameoverUI gameoverUI;

	private bool continueTapped;

	protected override void OnActivate()
	{
		gameoverUI.OnContinueTapped += OnContinueTapped;
		// Placeholder until the coroutine has computed the final score.
		gameoverUI.SetScore("0");
		gameoverUI.RandomizeLabelText();
		gameoverUI.SetContinueLabelActive(false);
		StartCoroutine(PlayGameOverOverTime());
		gameoverUI.SetActive(true);
		continueTapped = false;
	}

	protected override void OnDeactivate()
	{
		gameoverUI.OnContinueTapped -= OnContinueTapped;
		gameoverUI.SetActive(false);
	}

	protected override void OnActiveUpdate()
	{
	}

	private IEnumerator PlayGameOverOverTime()
	{
		car.EndComboForCurrentVehicles();
		cameraManager.SetGameCameraStaticLookAt(true);
		// One physics step passes between ending combos and removing control.
		yield return new WaitForFixedUpdate();
		car.SetControl(false);
		score.StopSession();
		score.CalculateFinalScores();
		gameoverUI.SetScore(NumberFormat.ScoreToString(car.GetVehicleParent().StuntDetect.TotalScore));
		// Stunts are still detected for half a second after the score is shown, then 1.5 seconds
		// more pass before the replay stops.
		yield return new WaitForSeconds(0.5f);
		car.GetVehicleParent().StuntDetect.DetectStunts = false;
		yield return new WaitForSeconds(1.5f);
		replay.StopRecording();
		if (ShowInterstitialAdvertisement())
		{
			gameoverUI.SetContinueLabelActive(true);
		}
		else
		{
			stateMachine.GotoState<DebriefState>();
		}
	}

	private void OnContinueTapped()
	{
		// Ignores repeated taps so only one ad is requested.
		if (!continueTapped)
		{
			continueTapped = true;
			Singleton<Advertisement>.Instance.ShowAd(OnAdCompleted, OnAdFailed, Advertisement.INTERSTITIAL);
		}
	}

	private void OnAdCompleted()
	{
		stateMachine.GotoState<DebriefState>();
	}

	private void OnAdFailed(Advertisement.FailReason reason)
	{
		stateMachine.GotoState<DebriefState>();
	}

	private bool ShowInterstitialAdvertisement()
	{
		// Every condition must hold: no purchase, a free-to-play build, more than five quit
		// sessions (six or more), an interstitial ready, and a positive score.
		if (!PlayerData.HasMadeAnyPurchase && PlatformDependent.FreeToPlay && PlayerData.SessionsQuit > 5 && Singleton<Advertisement>.Instance.CanShowInterstitial && car.GetVehicleParent().StuntDetect.TotalScore > 0f)
		{
			return true;
		}
		return false;
	}
}
