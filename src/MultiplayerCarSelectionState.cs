/*
 * Drives the multiplayer car selection screen. On activation it removes the vehicles, builds one
 * UI panel per player and listens to VehicleSelection for car changes and ready toggles. Ready
 * flags live in playersReady: once every entry is true, the continue button is enabled and a
 * three-second countdown coroutine starts, and any player who un-readies cancels it. The countdown
 * ending, or a continue click while everyone is ready, hands off through
 * VehicleSelection.CallForDeactivate to MultiplayerSetupState. OnDeactivate undoes every
 * subscription, stops the countdown and tears down the UI.
 */
using System.Collections;

using UnityEngine;

public class MultiplayerCarSelectionState : State
{
	[SerializeField] private Car carManager;
	[SerializeField] private CameraManager cameraManager;
	[SerializeField] private MultiplayerCarSelectionUI selectionUI;
	[SerializeField] private VibrationManager vibrationManager;
	[SerializeField] private DetectInput inputManager;
	[SerializeField] private LevelManager levelmanager;
	[SerializeField] private GameStateMachine gameStateMachine;
	[SerializeField] private LevelDataLibrary levelDataLibrary;

	private bool[] playersReady;
	private Coroutine continueRoutine;
	/// <summary>
	/// The singleplayer car choice at entry, restored for player 0 when backing out to the menu.
	/// </summary>
	private int initialSelectedCarIndex;

	private VehicleSelection vehicleSelection;
	private const int CONTINUE_COUNTDOWN = 3;
	protected override void OnActivate()
	{
		if (vehicleSelection == null)
		{
			vehicleSelection = FindObjectOfType<VehicleSelection>();
		}

		cameraManager.SetGameCameraCarFocus(true);
		carManager.RemoveVehicles();
		initialSelectedCarIndex = carManager.SingleplayerSelectedCarIndex;
		selectionUI.CreatePlayerUI(PlayerData.PlayerCount);
		selectionUI.SetActive(true);
		selectionUI.ClickBackEvent += OnClickBack;
		selectionUI.ClickContinueEvent += OnClickContinue;
		// Every player starts not ready, which is why the continue button starts disabled.
		playersReady = new bool[PlayerData.PlayerCount];
		selectionUI.SetContinueButton(false);

		vehicleSelection.PlayerVehicleSelectionChangedEvent += OnPlayerSelectionChanged;
		vehicleSelection.PlayerReadyChangedEvent += OnPlayerReadyChanged;
		vehicleSelection.Activate(VehicleSelection.SelectionMode.Multiplayer);
		inputManager.SetPlayerInputContext(DetectInput.InputContext.Multiplayer);
		inputManager.ShowControllerApplet(PlayerData.PlayerCount);
	}

	protected override void OnDeactivate()
	{
		vehicleSelection.PlayerVehicleSelectionChangedEvent -= OnPlayerSelectionChanged;
		vehicleSelection.PlayerReadyChangedEvent -= OnPlayerReadyChanged;
		vehicleSelection.Deactivate();

		cameraManager.SetGameCameraCarFocus(false);
		cameraManager.DestroyAllGameCameras();
		carManager.RemoveVehicles();

		if (continueRoutine != null)
		{
			StopCoroutine(continueRoutine);
			continueRoutine = null;
		}

		selectionUI.ClickBackEvent -= OnClickBack;
		selectionUI.ClickContinueEvent -= OnClickContinue;
		selectionUI.SetActive(false);
		selectionUI.DestroyPlayerUI();
	}

	protected override void OnActiveUpdate()
	{
	}

	private void OnClickBack()
	{
		// On a multiplayer-only level, Back loads the level from GetSinglePlayerLevelToLoad with a
		// GotoMenu continue action; on any other level it switches straight to MenuState.
		bool isMultiplayerOnly = levelDataLibrary.IsMultiplayerOnly(levelmanager.CurrentLevelName);
		if (isMultiplayerOnly)
		{
			GoToLoadSingleplayerLevelState();
		}
		else
		{
			GoToMenuState();
		}
	}

	private void GoToLoadSingleplayerLevelState()
	{
		LoadLevelState.Data data = new LoadLevelState.Data();
		data.LevelName = levelDataLibrary.GetSinglePlayerLevelToLoad();
		data.ContinueAction = LoadLevelState.ContinueAction.GotoMenu;
		gameStateMachine.GotoState<LoadLevelState, LoadLevelState.Data>(data);
	}

	private void GoToMenuState()
	{
		Singleton<Car>.Instance.SetCarIndexForPlayer(0, initialSelectedCarIndex);
		stateMachine.GotoState<MenuState, MenuState.Data>(new MenuState.Data
		{
			MenuCarSpawnPosition = MenuCar.SpawnPosition.Standing
		});
	}

	private void OnClickContinue()
	{
		// A continue click is ignored unless every player is ready; an empty array passes.
		foreach (bool ready in playersReady)
		{
			if (!ready)
			{
				return;
			}
		}
		OnAllPlayersReadyAndContinue();
	}

	private void OnAllPlayersReadyAndContinue()
	{
		// The state change runs in the callback, only after VehicleSelection finishes
		// deactivating.
		vehicleSelection.CallForDeactivate(() =>
		{
			stateMachine.GotoState<MultiplayerSetupState>();
		});
	}

	private void OnPlayerSelectionChanged(int player, int selectedCarIndex)
	{
		selectionUI.SetPlayerCar(player, carManager.CarName(selectedCarIndex));
		selectionUI.SetPlayerCarLocked(player, !carManager.IsCarUnlocked(selectedCarIndex));
	}

	private void OnPlayerReadyChanged(int player, bool ready)
	{
		playersReady[player] = ready;
		selectionUI.SetPlayerStatus(player, ready);
		UpdateContinueButton();
	}

	private void UpdateContinueButton()
	{
		// Any not-ready player disables continue and stops a running countdown, so un-readying
		// cancels the handoff.
		foreach (bool ready in playersReady)
		{
			if (!ready)
			{
				selectionUI.SetContinueButton(false);
				if (continueRoutine != null)
				{
					StopCoroutine(continueRoutine);
					continueRoutine = null;
				}
				return;
			}
		}

		selectionUI.SetContinueButton(true);
		// The null check keeps repeated all-ready reports from starting a second countdown.
		if (continueRoutine == null)
		{
			continueRoutine = StartCoroutine(StartContinueRoutine());
		}
	}

	/// <summary>
	/// Shows 3, then after each second 2, 1 and the localized go text, so the handoff comes three
	/// seconds after the start.
	/// </summary>
	private IEnumerator StartContinueRoutine()
	{
		selectionUI.SetContinueCountdown(CONTINUE_COUNTDOWN.ToString());
		for (int i = CONTINUE_COUNTDOWN - 1; i >= 0; i--)
		{
			Singleton<Audio>.Instance.PlayFMOD("UI/TimerCount");
			yield return new WaitForSeconds(1);

			if (i == 0)
			{
				selectionUI.SetContinueCountdown(Singleton<Localization>.Instance.LocalizationModel.GetText("go"));
			}
			else
			{
				selectionUI.SetContinueCountdown(i.ToString());
			}
		}

		Singleton<Audio>.Instance.PlayFMOD("UI/TimerEnd");
		// Cleared before continuing so that OnDeactivate does not try to stop a coroutine that has
		// already finished.
		continueRoutine = null;
		OnAllPlayersReadyAndContinue();
	}
}
