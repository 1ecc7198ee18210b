/*
 * Runs the main menu as a state of the state machine. On activation it spawns the menu car unless
 * one is still alive, hooks every menu UI event, passes the UI its references and shows it; on
 * deactivation it unhooks the same events and hides the UI. Each handler either stays in the menu
 * (mode cycling, player count) or moves the state machine to another state. Handlers that enter
 * states with their own cars first call LeaveMenu, which destroys the menu car so the next
 * activation spawns a fresh one; settings and stats skip it and keep the car.
 */
using UnityEngine;

/// <summary>
/// The main menu: the menu car to browse, the game mode to choose, and the ways into the rest of the game.
/// </summary>
public class MenuState : StateWithData<MenuState.Data>
{
	/// <summary>
	/// MenuCarSpawnPosition is read only when a new menu car has to be spawned; the unlockable
	/// popup also needs the car to report something unlockable.
	/// </summary>
	public class Data : StateData
	{
		public MenuCar.SpawnPosition MenuCarSpawnPosition;
		public bool ShowUnlockablePopup;
	}

	/// <summary>
	/// Cycle order for ChangeMode; it holds every ModeName, so the saved mode is found unless its
	/// stored number is out of range.
	/// </summary>
	private static readonly ModeName[] menuModes = { ModeName.Timed, ModeName.Freeroam, ModeName.Multiplayer, ModeName.Tutorial };

	[SerializeField]
	private MenuUI menuUI;

	[SerializeField]
	private Car car;

	[SerializeField]
	private CameraManager cameraManager;

	[SerializeField]
	private DetectInput detectInput;

	[SerializeField]
	private ConfirmWidgetUI confirmWidget;

	private MenuCar menuCar;

	protected override void OnActivate()
	{
		// Turning automatic writing back on also writes any changes held while it was off.
		PlayerData.AllowAutomaticWrite = true;
		detectInput.SetPlayerInputContext(DetectInput.InputContext.Singleplayer);

		// A car still alive from before, as after settings or stats, which do not call LeaveMenu,
		// is reused.
		if (menuCar == null)
		{
			menuCar = MenuCar.InstantiateMenuCar(stateData.MenuCarSpawnPosition);
			menuCar.VehicleParent.SetMenuCameraReference(cameraManager.MenuCamera);
		}

		menuUI.OnStartGameClicked += OnStartGameClicked;
		menuUI.OnSelectNextModeClicked += OnSelectNextModeClicked;
		menuUI.OnSelectPreviousModeClicked += OnSelectPreviousModeClicked;
		menuUI.OnSettingsClicked += OnSettingsClicked;
		menuUI.OnStoreClicked += OnStoreClicked;
		menuUI.OnSpinClicked += OnSpinClicked;
		menuUI.OnLevelSelectClicked += OnLevelSelectClicked;
		menuUI.OnStatsClicked += OnStatsClicked;
		menuUI.OnCarSelectionClicked += OnCarSelectionClicked;
		// Tapping the menu car does the same as the car selection button.
		menuUI.OnMenuCarTapped += OnCarSelectionClicked;
		menuUI.OnQuitGameTapped += OnQuitGameTapped;
		menuUI.SetReferences(menuCar, car, cameraManager);
		menuUI.SetActive(true);

		if (stateData.ShowUnlockablePopup && car.AnyUnlockable())
		{
			confirmWidget.Show("mainmenu-unlockable-popup", true, OnCarSelectionClicked, null, TextAnchor.MiddleCenter, true);
		}
	}

	protected override void OnDeactivate()
	{
		menuUI.OnStartGameClicked -= OnStartGameClicked;
		menuUI.OnSelectNextModeClicked -= OnSelectNextModeClicked;
		menuUI.OnSelectPreviousModeClicked -= OnSelectPreviousModeClicked;
		menuUI.OnSettingsClicked -= OnSettingsClicked;
		menuUI.OnStoreClicked -= OnStoreClicked;
		menuUI.OnSpinClicked -= OnSpinClicked;
		menuUI.OnLevelSelectClicked -= OnLevelSelectClicked;
		menuUI.OnStatsClicked -= OnStatsClicked;
		menuUI.OnCarSelectionClicked -= OnCarSelectionClicked;
		menuUI.OnMenuCarTapped -= OnCarSelectionClicked;
		menuUI.OnQuitGameTapped -= OnQuitGameTapped;
		menuUI.SetActive(false);
	}

	protected override void OnActiveUpdate()
	{
	}

	private void OnStartGameClicked()
	{
		switch (PlayerData.SelectedMode)
		{
			case ModeName.Multiplayer:
				// Multiplayer takes two presses: the first opens the player-count choice, the
				// second sets the input player count and leaves.
				if (menuUI.SelectingMultiplayerAmount)
				{
					LeaveMenu();
					detectInput.SetActivePlayerCount(PlayerData.PlayerCount);
					stateMachine.GotoState<MultiplayerCarSelectionState>();
				}
				else
				{
					menuUI.SetSelectingMultiplayerAmount(true);
				}
				break;
			case ModeName.Freeroam:
				LeaveMenu();
				stateMachine.GotoState<FreeroamGameplayStateMachine>();
				break;
			// Timed and Tutorial both start the timed gameplay.
			default:
				LeaveMenu();
				stateMachine.GotoState<TimedGameplayStateMachine>();
				break;
		}
	}

	private void OnSelectNextModeClicked()
	{
		ChangeMode(1);
	}

	private void OnSelectPreviousModeClicked()
	{
		ChangeMode(-1);
	}

	/// <summary>Moves through the modes; while choosing the number of players it changes that number instead.</summary>
	private void ChangeMode(int step)
	{
		// While the player count is being chosen, next adds a player and previous removes one only
		// while more than two are counted.
		if (menuUI.SelectingMultiplayerAmount)
		{
			if (step > 0)
			{
				car.AddPlayer();
			}
			else if (PlayerData.PlayerCount > 2)
			{
				car.RemovePlayer();
			}
			return;
		}

		int index = System.Array.IndexOf(menuModes, PlayerData.SelectedMode);
		// Adding the length keeps the index non-negative: from Timed (0) with step -1, (0 - 1 + 4)
		// % 4 = 3 gives Tutorial; from Tutorial with step 1, (3 + 1 + 4) % 4 = 0 gives Timed.
		ModeName mode = menuModes[(index + step + menuModes.Length) % menuModes.Length];
		PlayerData.SelectedMode = mode;
		menuUI.UpdateStartButtonText(mode);
		menuUI.ShowModeInfoPopup(mode);
	}

	private void OnSettingsClicked()
	{
		stateMachine.GotoState<SettingsState>();
	}

	private void OnStoreClicked()
	{
		LeaveMenu();
		stateMachine.GotoState<StoreState>();
	}

	/// <summary>The spinner may put a won customization on the car, so the menu car is spawned again after it.</summary>
	private void OnSpinClicked()
	{
		LeaveMenu();
		stateMachine.GotoState<SpinnerState, SpinnerState.Data>(new SpinnerState.Data
		{
			Back = () => stateMachine.GotoState<MenuState, MenuState.Data>(new MenuState.Data { MenuCarSpawnPosition = MenuCar.SpawnPosition.Standing })
		});
	}

	private void OnLevelSelectClicked()
	{
		LeaveMenu();
		stateMachine.GotoState<LevelSelectState>();
	}

	private void OnStatsClicked()
	{
		stateMachine.GotoState<StatsState>();
	}

	private void OnCarSelectionClicked()
	{
		LeaveMenu();
		stateMachine.GotoState<CarSelectionState>();
	}

	private void OnQuitGameTapped()
	{
		Application.Quit();
	}

	/// <summary>The menu car stays while the settings or the stats are open; other states bring their own cars.</summary>
	private void LeaveMenu()
	{
		Destroy(menuCar.gameObject);
		menuCar = null;
	}
}
