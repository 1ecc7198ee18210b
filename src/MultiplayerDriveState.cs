/*
 * Runs the multiplayer driving phase for the current game mode of MultiplayerGameplayStateMachine.
 * A new session initializes and activates the mode, then a coroutine counts down 3, 2, 1, go
 * before running the base activation, starting the timer and calling StartGame. Resuming a session
 * skips the countdown and continues the paused timer. While active, per-player collision and stunt
 * events are routed to the mode and the HUD, the mode's UpdateGame runs every frame, and HUD
 * scores refresh every 0.1 seconds. When the mode reports its ranking, a win is recorded unless
 * the top two are tied, and the game-over state is entered.
 */
using System.Collections;

using UnityEngine;

public class MultiplayerDriveState : BaseDriveState
{
	[SerializeField] private MultiplayerGameplayStateMachine gameStateMachine;
	[SerializeField] private MultiplayerDriveUI driveUI;

	private MultiplayerData[] playerData;
	private float infoUpdateTimer;
	private const int CONTINUE_COUNTDOWN = 3;

	protected override void OnActivate()
	{
		driveUI.CreatePlayerUI(Singleton<Car>.Instance.ActiveCarCount);
		InitializePlayerData();

		if (stateData.StartNewSession)
		{
			gameStateMachine.CurrentGameMode.Initialize(car, CurrentGameMode_OnGameModeFinished);
			gameStateMachine.CurrentGameMode.Activate();
			StartCoroutine(Countdown());

			if (CurrentGameModeHasTimeLimit())
			{
				timer.Setup(GetTimeLimit(), OnTimerFinished);
				// Removing before adding keeps exactly one subscription when the state is entered
				// again.
				timer.OnSecondPassed -= Timer_OnSecondPassed;
				timer.OnSecondPassed += Timer_OnSecondPassed;
			}
		}
		else
		{
			// Resuming skips the countdown, so the base activation runs at once.
			base.OnActivate();

			if (CurrentGameModeHasTimeLimit())
			{
				timer.Continue();
			}
			driveUI.SetTimeLabelVisible(CurrentGameModeHasTimeLimit());
		}

		for (int i = 0; i < car.ActiveCarCount; i++)
		{
			VehicleParent playerVehicle = car.GetVehicleParent(i);
			playerVehicle.CarCollisionHandler.OnPlayerHit += OnPlayerHitOtherPlayer;
			playerVehicle.CarCollisionHandler.OnObstacleHit += OnObstacleHit;
			playerVehicle.StuntDetect.DoCooldownPulse += OnPlayerCooldownPulse;
			playerVehicle.StuntDetect.DoStuntingState += OnPlayerStuntStateChanged;
			playerVehicle.StuntDetect.DetectStunts = true;
			playerVehicle.StuntDetect.MakeStuntStrings(false);
			// Combo-end and cooldown-pulse events are only sent when the mode shows combo banking.
			playerVehicle.StuntDetect.SendOnComboEnded = gameStateMachine.CurrentGameMode.ShowComboBanking;
			playerVehicle.StuntDetect.SendDoCooldownPulse = gameStateMachine.CurrentGameMode.ShowComboBanking;
		}

		driveUI.SetActive(true);
		detectInput.ShowControllerApplet(car.ActiveCarCount);
	}

	private bool CurrentGameModeHasTimeLimit()
	{
		BaseMultiplayerGameMode gm = gameStateMachine.CurrentGameMode;
		// Virus always has a time limit. Other modes use the player-chosen limit if customizable,
		// or else their default, and a value of 0 means no limit.
		if (gm.Mode == MultiplayerModeName.Virus)
		{
			return true;
		}

		if (gm.CustomizableTimeLimit)
		{
			return PlayerData.MultiplayerTimeLimit > 0;
		}
		return gm.DefaultTimeLimit > 0;
	}

	private int GetTimeLimit()
	{
		BaseMultiplayerGameMode gm = gameStateMachine.CurrentGameMode;
		if (gm.Mode == MultiplayerModeName.Virus)
		{
			// Limits are kept in minutes and returned in seconds, e.g. 3 becomes 180.
			return PlayerData.MultiplayerVirusTimeLimit * 60;
		}

		if (gm.CustomizableTimeLimit)
		{
			return PlayerData.MultiplayerTimeLimit * 60;
		}
		return gm.DefaultTimeLimit * 60;
	}

	private IEnumerator Countdown()
	{
		driveUI.SetTimeLabelVisible(true);
		driveUI.UpdateTimeRemainingText(CONTINUE_COUNTDOWN.ToString());
		driveUI.SetGameModeLabelVisible(true, gameStateMachine.CurrentGameMode.Mode);

		for (int i = CONTINUE_COUNTDOWN - 1; i >= 0; i--)
		{
			Singleton<Audio>.Instance.PlayFMOD("UI/TimerCount");
			yield return new WaitForSeconds(1);

			if (i == 0)
			{
				driveUI.UpdateTimeRemainingText(Singleton<Localization>.Instance.LocalizationModel.GetText("go"));
				driveUI.SetGameModeLabelVisible(false, gameStateMachine.CurrentGameMode.Mode);
			}
			else
			{
				driveUI.UpdateTimeRemainingText(i.ToString());
			}
		}

		// The base activation and the timer start only after go, so the round clock leaves out the
		// countdown.
		base.OnActivate();
		if (CurrentGameModeHasTimeLimit())
		{
			timer.Set();
		}
		else
		{
			driveUI.SetTimeLabelVisible(false);
		}

		gameStateMachine.CurrentGameMode.StartGame();
	}

	private void Timer_OnSecondPassed(int seconds)
	{
		driveUI.UpdateTimeRemainingText(timer.Remaining());
	}

	private void OnTimerFinished()
	{
		gameStateMachine.CurrentGameMode.FinishGame();
	}

	private void CurrentGameMode_OnGameModeFinished(System.Collections.Generic.List<MultiplayerRankingData> rankInfo)
	{
		car.SetAllPlayerMarkersVisible(false);

		// If the first two entries share a sort score, as in a tie or Freeroam's all-zero ranking,
		// no win is recorded; otherwise rankInfo[0] gets it.
		if (rankInfo[0].SortOnScore != rankInfo[1].SortOnScore)
		{
			gameStateMachine.AddWin(rankInfo[0].Player);
		}

		stateMachine.GotoState<MultiplayerGameOverState, MultiplayerGameOverState.Data>(new MultiplayerGameOverState.Data()
		{
			RankInfo = rankInfo
		});
	}

	private void OnPlayerStuntStateChanged(int player, bool started)
	{
		// Any stunt state change sends -1 in place of a cooldown value.
		driveUI.UpdatePlayerComboCooldown(player, -1);
	}

	private void OnPlayerCooldownPulse(int player, int cooldown)
	{
		driveUI.UpdatePlayerComboCooldown(player, cooldown);
	}

	private void OnObstacleHit(int hittingPlayer)
	{
		// An obstacle hit always crashes the car before the mode adds its own reaction, such as
		// dropping the crown.
		car.GetVehicleParent(hittingPlayer).SetCrashing(true, crashedByPlayer: false);
		gameStateMachine.CurrentGameMode.HandleObstacleCollision(hittingPlayer);
	}

	private void OnPlayerHitOtherPlayer(int hittingPlayer, int otherPlayer)
	{
		// Both players' cameras shake, whichever of them did the hitting.
		cameraManager.PlayerCamera(hittingPlayer).DoShake();
		cameraManager.PlayerCamera(otherPlayer).DoShake();
		gameStateMachine.CurrentGameMode.HandlePlayerCollision(hittingPlayer, otherPlayer);
	}

	private void InitializePlayerData()
	{
		playerData = new MultiplayerData[PlayerData.PlayerCount];
		for (int i = 0; i < playerData.Length; i++)
		{
			VehicleParent player = car.GetVehicleParent(i);
			playerData[i] = new MultiplayerData
			{
				PlayerID = player.PlayerID
			};
			driveUI.UpdateInfo(playerData[i]);
		}
	}

	private void UpdatePlayerData()
	{
		// Returns early if InitializePlayerData has not built the array yet.
		if (playerData == null)
		{
			return;
		}

		for (int i = 0; i < playerData.Length; i++)
		{
			VehicleParent player = car.GetVehicleParent(i);
			playerData[i].PlayerID = player.PlayerID;
			playerData[i].GameModeScore = gameStateMachine.CurrentGameMode.GetPlayerScore(i);

			bool scoreChanged = false;
			playerData[i].ScoreChange = gameStateMachine.CurrentGameMode.GetPlayerScoreChange(i, out scoreChanged);
			playerData[i].ScoreChanged = scoreChanged;
			driveUI.UpdateInfo(playerData[i]);
		}
	}

	protected override void OnDeactivate()
	{
		base.OnDeactivate();
		// The mode is stopped and the timer paused, so a later resume can continue the timer.
		gameStateMachine.CurrentGameMode.StopGame();
		timer.Pause();
		driveUI.SetActive(false);
		driveUI.DestroyPlayerUI();

		for (int i = 0; i < car.ActiveCarCount; i++)
		{
			VehicleParent player = car.GetVehicleParent(i);
			player.CarCollisionHandler.OnPlayerHit -= OnPlayerHitOtherPlayer;
			player.CarCollisionHandler.OnObstacleHit -= OnObstacleHit;
			player.StuntDetect.DoCooldownPulse -= OnPlayerCooldownPulse;
			player.StuntDetect.DoStuntingState -= OnPlayerStuntStateChanged;
		}
	}

	protected override void OnActiveUpdate()
	{
		if (gameStateMachine.CurrentGameMode.IsActive)
		{
			// HUD refreshes are limited to one every 0.1 seconds while the mode is active, but
			// UpdateGame still runs every frame.
			infoUpdateTimer -= Time.deltaTime;
			if (infoUpdateTimer < 0)
			{
				infoUpdateTimer = 0.1f;
				UpdatePlayerData();
			}
		}
		gameStateMachine.CurrentGameMode.UpdateGame();

		// In debug builds, pressing F ends the round at once through the normal finish path.
		if (RektBuildParameters.DEBUG_BUILD && Input.GetKeyDown(KeyCode.F))
		{
			gameStateMachine.CurrentGameMode.FinishGame();
		}

		base.OnActiveUpdate();
	}
}

/// <summary>
/// Per-player HUD row passed to driveUI.UpdateInfo and refreshed in place by UpdatePlayerData.
/// </summary>
public class MultiplayerData
{
	public int PlayerID = -1;
	public string GameModeScore = string.Empty;
	public string ScoreChange = string.Empty;
	public bool ScoreChanged = true;
}
