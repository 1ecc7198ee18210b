/*
 * Runs a timed single-player drive. A new session sets the timer to runDuration, starts replay
 * recording and the HUD session; a resumed session continues the paused timer. While active,
 * multiplier increases add time and are reported to the arena effects, obstacle hits make the car
 * crash, and cinematic camera moments hide the HUD. When time runs out mid-jump, game over waits
 * until the car lands. OnDeactivate pauses the timer and removes every handler.
 */
using Rewired;
using System.Collections;
using UnityEngine;

public class TimedDriveState : BaseDriveState
{
	[SerializeField]
	private float runDuration;

	[SerializeField]
	private Replay replay;

	[SerializeField]
	protected HudUI hudUI;

	[SerializeField]
	protected ControlUI touchControlUI;

	protected override void OnActivate()
	{
		if (stateData.StartNewSession)
		{
			// OnTimeFinished runs when the timer reaches zero.
			timer.Setup(runDuration, OnTimeFinished);
			timer.Set();
			replay.StartRecording();
			hudUI.SetTimerReference(timer);
			Analytics.GameStart();
		}
		else
		{
			timer.Continue();
		}
		touchControlUI.SetActive(true);
		touchControlUI.OnPauseTapped += OnPauseClicked;
		VehicleParent vehicleParent = car.GetVehicleParent();
		vehicleParent.StuntDetect.OnMultiplierIncreased += OnMultiplierIncreased;
		vehicleParent.StuntDetect.OnComboEnded += OnComboEnded;
		vehicleParent.CarCollisionHandler.OnObstacleHit += OnObstacleHit;
		// Stunts are detected only while driving; GameOverState turns detection off again.
		vehicleParent.StuntDetect.DetectStunts = true;
		vehicleParent.StuntDetect.MakeStuntStrings(true);
		vehicleParent.CameraController.OnCinematicStateChanged += OnCameraCinematicStateChanged;
		hudUI.SetActive(true);
		if (stateData.StartNewSession)
		{
			hudUI.StartGameSession();
		}
		// The base activation runs last, after the timer and handlers are set.
		base.OnActivate();
	}

	private void OnCameraCinematicStateChanged(bool cinematic)
	{
		if (cinematic)
		{
			hudUI.SetActive(false);
		}
		else
		{
			hudUI.SetActive(true);
		}
	}

	private void OnObstacleHit(int hittingPlayer)
	{
		car.GetVehicleParent().SetCrashing(true);
	}

	protected override void OnDeactivate()
	{
		// Pausing the timer here is what timer.Continue resumes after a pause.
		base.OnDeactivate();
		timer.Pause();
		hudUI.SetActive(false);
		touchControlUI.SetActive(false);
		touchControlUI.OnPauseTapped -= OnPauseClicked;
		VehicleParent vehicleParent = car.GetVehicleParent();
		vehicleParent.StuntDetect.OnMultiplierIncreased -= OnMultiplierIncreased;
		vehicleParent.StuntDetect.OnComboEnded -= OnComboEnded;
		vehicleParent.CarCollisionHandler.OnObstacleHit -= OnObstacleHit;
		vehicleParent.CameraController.OnCinematicStateChanged -= OnCameraCinematicStateChanged;
	}

	protected override void OnActiveUpdate()
	{
		base.OnActiveUpdate();
		// Debug-only keys: holding G adds 10000 score every frame, and F ends the timer at once.
		if (RektBuildParameters.DEBUG_BUILD)
		{
			if (UnityEngine.Input.GetKey(KeyCode.G))
			{
				car.GetVehicleParent().StuntDetect.TotalScore += 10000f;
			}
			if (UnityEngine.Input.GetKeyDown(KeyCode.F))
			{
				timer.Finish();
			}
		}
	}

	private void OnTimeFinished()
	{
		if (car.GetVehicleParent().StuntDetect.IsJumping)
		{
			StartCoroutine(GoToGameOverWhenPlayerLands());
		}
		else
		{
			stateMachine.GotoState<GameOverState>();
		}
	}

	private IEnumerator GoToGameOverWhenPlayerLands()
	{
		// Pausing is blocked and the HUD hidden while the game waits, checking once per frame
		// until the jump ends.
		pauseAllowed = false;
		hudUI.SetActive(false);
		VehicleParent vp = car.GetVehicleParent();
		while (vp.StuntDetect.IsJumping)
		{
			yield return null;
		}
		stateMachine.GotoState<GameOverState>();
	}

	private void OnMultiplierIncreased(int playerId, int increment, int currentMultiplier)
	{
		// The increment reported by StuntDetect is passed straight to the timer.
		timer.AddTime(increment);
		Singleton<ArenaEffectsManager>.Instance.ReportMultiplier(playerId, currentMultiplier);
	}

	private void OnComboEnded(int playerId, bool success)
	{
		Singleton<ArenaEffectsManager>.Instance.ResetMultiplier(playerId, success);
	}
}
