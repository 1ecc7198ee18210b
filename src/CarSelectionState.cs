/*
 * Runs the single-player car selection screen, linking the VehicleSelection object, which raises
 * selection, customization and ready events, to the selection UI's buttons. Activation preselects
 * a car, caches its availability flags, subscribes to both event sources and only then activates
 * VehicleSelection, and deactivation undoes each subscription. The fields customizationCategory
 * and upgradingCar form a small mode: back leaves customization first, then the upgrade window,
 * then the screen. Confirming unlocks a won car and waits for VehicleSelection to finish
 * deactivating before going to the menu.
 */
using UnityEngine;

/// <summary>
/// State that handles car selection
/// </summary>
public class CarSelectionState : State
{
	[SerializeField]
	private Car carManager;

	[SerializeField]
	private CameraManager cameraManager;

	[SerializeField]
	private CarSelectionUI selectionUI;

	[SerializeField]
	private VibrationManager vibrationManager;

	/// <summary>
	/// Looked up in the scene on first activation, since the entry state instantiates it from a
	/// prefab rather than this state owning it.
	/// </summary>
	private VehicleSelection vehicleSelection;

	/// <summary>
	/// The car index held when the screen opened; back restores it if the car being browsed is not
	/// unlocked.
	/// </summary>
	protected int intialCarIndex;

	protected int preselectedCarIndex;

	/// <summary>
	/// Car means no customization sub-menu is open; any other value means that category is being
	/// edited.
	/// </summary>
	private CustomizationCategory customizationCategory;

	private bool upgradingCar;

	/// <summary>
	/// These three flags describe the car currently shown and are refreshed on every selection
	/// change; the customization and upgrade buttons check them before doing anything.
	/// </summary>
	private bool selectedCarAvailable;

	private bool selectedCarUnlockable;

	private bool selectedCarCustomizable;

	private Rewired.Player player;

	/// <summary>
	/// One scratch config reused for every stat refresh, so a new ScriptableObject is not created
	/// each time the car changes.
	/// </summary>
	private CarConfig currentCarConfig;

	protected override void OnActivate()
	{
		if (vehicleSelection == null)
		{
			vehicleSelection = FindObjectOfType<VehicleSelection>();
		}

		if (currentCarConfig == null)
		{
			currentCarConfig = ScriptableObject.CreateInstance<CarConfig>();
		}

		cameraManager.SetGameCameraCarFocus(true);

		carManager.RemoveVehicles();

		intialCarIndex = carManager.SingleplayerSelectedCarIndex;
		// If any car is waiting to be unlocked, the screen opens on the first such car; otherwise
		// on the car already selected.
		preselectedCarIndex = carManager.AnyUnlockable() ? carManager.FirstUnlockableCarIndex() : intialCarIndex;

		// The player's stored car only changes when the preselected car is available; otherwise
		// the stored choice stays as it was.
		if (Car.Instance.IsCarAvailable(preselectedCarIndex))
		{
			Car.Instance.SetCarIndexForPlayer(0, preselectedCarIndex);
		}

		selectedCarAvailable = carManager.IsCarAvailable(preselectedCarIndex);
		selectedCarUnlockable = carManager.IsCarUnlockable(preselectedCarIndex);
		selectedCarCustomizable = carManager.CarIsCustomizable(preselectedCarIndex);

		// Reset on each activation so a sub-menu or upgrade window from an earlier visit does not
		// carry over.
		customizationCategory = CustomizationCategory.Car;
		upgradingCar = false;
		UpdateCustomizationUI();

		selectionUI.SetActive(true);

		selectionUI.SetCar(Car.Instance.CarName(preselectedCarIndex));
		UpdateCarStatDisplay(preselectedCarIndex);

		selectionUI.ClickBackEvent += OnClickBack;
		selectionUI.ClickCustomizationButtonEvent += OnClickCustomizationButton;
		selectionUI.ClickCustomizationMenuButtonEvent += OnClickCustomizationMenuButton;
		selectionUI.ClickUpgradeMenuButtonEvent += OnClickUpgradeMenuButton;
		selectionUI.ChangeCustomizationEvent += OnChangeCustomization;
		selectionUI.ChangeCarUpgradeEvent += OnChangeCarUpgrade;

		player = Rewired.ReInput.players.GetPlayer(0);

		// Called by hand before subscribing so the labels, stats and flags match the preselected
		// car even before VehicleSelection raises its first event.
		OnPlayerVehicleSelectionChanged(player.id, preselectedCarIndex);

		vehicleSelection.PlayerReadyChangedEvent += OnPlayerReadyChanged;
		vehicleSelection.PlayerVehicleSelectionChangedEvent += OnPlayerVehicleSelectionChanged;
		vehicleSelection.PlayerVehicleCustomizationChangedEvent += OnPlayerVehicleCustomizationChanged;
		vehicleSelection.PlayerCustomizationModeChangedEvent += OnPlayerCustomizationModeChanged;
		vehicleSelection.PlayerCustomizationModeChangeEvent += SetCustomizationCategory;

		// Activated after every handler is attached, so events raised during activation are not
		// lost.
		vehicleSelection.Activate(VehicleSelection.SelectionMode.Singleplayer);

		PlayerData.AllowAutomaticWrite = false;
	}

	protected override void OnDeactivate()
	{
		// Unsubscribe from events
		vehicleSelection.PlayerReadyChangedEvent -= OnPlayerReadyChanged;
		vehicleSelection.PlayerVehicleSelectionChangedEvent -= OnPlayerVehicleSelectionChanged;
		vehicleSelection.PlayerVehicleCustomizationChangedEvent -= OnPlayerVehicleCustomizationChanged;
		vehicleSelection.PlayerCustomizationModeChangedEvent -= OnPlayerCustomizationModeChanged;
		vehicleSelection.PlayerCustomizationModeChangeEvent -= SetCustomizationCategory;

		vehicleSelection.Deactivate();

		cameraManager.SetGameCameraCarFocus(false);
		cameraManager.DestroyAllGameCameras();

		carManager.RemoveVehicles();

		selectionUI.ClickBackEvent -= OnClickBack;
		selectionUI.ClickCustomizationMenuButtonEvent -= OnClickCustomizationMenuButton;
		selectionUI.ClickUpgradeMenuButtonEvent -= OnClickUpgradeMenuButton;
		selectionUI.ClickCustomizationButtonEvent -= OnClickCustomizationButton;
		selectionUI.ChangeCustomizationEvent -= OnChangeCustomization;
		selectionUI.ChangeCarUpgradeEvent -= OnChangeCarUpgrade;

		selectionUI.SetActive(false);
	}

	protected override void OnActiveUpdate()
	{
	}

	/// <summary>
	/// Each press steps out one layer only: a customization category first, then the upgrade
	/// window, and only then the screen itself.
	/// </summary>
	private void OnClickBack()
	{
		Audio.PlayButtonSound();

		if (customizationCategory != CustomizationCategory.Car)
		{
			SetCustomizationMode(CustomizationCategory.Car);
			return;
		}

		if (upgradingCar)
		{
			SetUpgradeMode(false);
			return;
		}

		// Unselect the new car if it's not unlocked
		if (!Car.Instance.IsCarUnlocked(Car.Instance.GetCarIndexForPlayer(0)))
		{
			Car.Instance.SetCarIndexForPlayer(0, intialCarIndex);
		}

		// Leaving by back spawns the menu car standing, while confirming a car uses the falling,
		// pushed spawn.
		stateMachine.GotoState<MenuState, MenuState.Data>(new MenuState.Data { MenuCarSpawnPosition = MenuCar.SpawnPosition.Standing });
	}

	/// <summary>
	/// Replaces the stored upgrade whose Type matches the changed one and saves the whole array; if
	/// no entry matches, the saved array is unchanged. Then the car label and stats are refreshed
	/// and the car is punched as feedback.
	/// </summary>
	private void OnChangeCarUpgrade(CarUpgradeData upgrade)
	{
		var carId = Car.Instance.SingleplayerSelectedCarId;
		var upgrades = PlayerData.GetCarUpgrades(carId);

		for (int i = 0; i < upgrades.Length; i++)
		{
			if (upgrades[i].Type == upgrade.Type)
			{
				upgrades[i] = upgrade;
			}
		}

		PlayerData.SetCarUpgrades(carId, upgrades);
		var selectedCarText = Localization.Instance.LocalizationModel.GetText("mainmenu-carselection-car") + " : " + carManager.CarName(Car.Instance.GetCarIndexForPlayer(0));

		selectionUI.SetCar(selectedCarText);
		UpdateCarStatDisplay(Car.Instance.SingleplayerSelectedCarIndex);
		vehicleSelection.PunchCar();
	}

	private void OnClickCustomizationButton(CustomizationCategory category)
	{
		Audio.PlayButtonSound();
		SetCustomizationMode(category);
	}

	private void OnClickCustomizationMenuButton()
	{
		// Customization and upgrades only respond for a car that is available and not waiting to
		// be unlocked.
		if (selectedCarAvailable && !selectedCarUnlockable)
		{
			Audio.PlayButtonSound();

			if (customizationCategory == CustomizationCategory.Car)
			{
				// Stepping forward from Car opens the first category after it that this car has
				// items for.
				SetCustomizationCategory(1);
			}
			else
			{
				SetCustomizationMode(CustomizationCategory.Car);
			}
		}
	}

	private void OnClickUpgradeMenuButton()
	{
		if (selectedCarAvailable && !selectedCarUnlockable)
		{
			Audio.PlayButtonSound();

			if (upgradingCar)
			{
				SetUpgradeMode(false);
			}
			else
			{
				SetUpgradeMode(true);
			}
		}
	}

	private int GetPreselectCarIndex(bool singleplayer, int player)
	{
		if (singleplayer)
		{
			return Car.Instance.AnyUnlockable() ? Car.Instance.FirstUnlockableCarIndex() : Car.Instance.GetCarIndexForPlayer(0);
		}
		else
		{
			return Car.Instance.GetCarIndexForPlayer(player);
		}
	}

	/// <summary>
	/// Steps through categories in the given direction and calls itself again while the reached
	/// category has no items for this car or is Car itself. Example: stepping forward onto a
	/// category the car lacks makes it step forward again. VehicleSelection also calls this with an
	/// input direction.
	/// </summary>
	private void SetCustomizationCategory(int direction)
	{
		if (!selectedCarCustomizable) return;

		// Any positive value moves forward; zero and negatives move backward.
		bool nextCategory = direction > 0;

		customizationCategory = nextCategory ? customizationCategory.Next() : customizationCategory.Previous();

		var hasCustomizations = carManager.CarHasCustomization(customizationCategory, carManager.SingleplayerSelectedCarIndex);

		var carCategory = customizationCategory == CustomizationCategory.Car;

		if (!hasCustomizations || carCategory)
		{
			SetCustomizationCategory(direction);
			return;
		}

		Audio.PlayNavigationSound();
		
		SetCustomizationMode(customizationCategory);
	}

	private void SetUpgradeMode(bool enabled)
	{
		upgradingCar = enabled;
		vehicleSelection.SetUpgradeMode(enabled);
		UpdateCustomizationUI();
	}

	private void OnChangeCustomization(int change)
	{
		vehicleSelection.ChangeCustomization(0, change);
	}

	/// <summary>
	/// Redraws the customization and upgrade controls from the two mode fields. The shared button
	/// reads back inside a category and select outside one; the upgrade button and status label
	/// show only in plain car mode; coins show only while upgrading.
	/// </summary>
	private void UpdateCustomizationUI()
	{
		var customize = customizationCategory != CustomizationCategory.Car;
		selectionUI.SetCustomizationEnabled(customize);

		var back_select = customize ? "back" : "select";
		var loc_key = "carselect-customization-button-" + back_select;
		var customizebutton_localized = Localization.Instance.LocalizationModel.GetText(loc_key);
		selectionUI.SetCustomizationInteractionLabel(customizebutton_localized);

		var selectedCarId = Car.Instance.SingleplayerSelectedCarId;

		if (customize)
		{
			var customizationId = Car.Instance.GetCarCustomizationId(player.id, selectedCarId, customizationCategory);
			var customizationText = Car.Instance.CustomizationName(vehicleSelection.CustomizationCategory, customizationId);

			selectionUI.SetCustomization(customizationText);
		}

		selectionUI.ShowCustomizationButton(!upgradingCar);
		selectionUI.ShowUpgradeButton(!upgradingCar && !customize);
		selectionUI.ShowStatusLabel(!upgradingCar && !customize);
		selectionUI.ShowCoinAmount(upgradingCar);

		if (upgradingCar)
		{
			selectionUI.ShowUpgradeWindowForCar(selectedCarId);
		}
		else
		{
			selectionUI.HideUpgradeWindow();
		}
	}

	/// <summary>
	/// Does not redraw the UI itself; the redraw happens in OnPlayerCustomizationModeChanged when
	/// VehicleSelection reports the new mode.
	/// </summary>
	private void SetCustomizationMode(CustomizationCategory category)
	{
		if (!selectedCarCustomizable) return;

		customizationCategory = category;
		vehicleSelection.SetCustomizationMode(customizationCategory);
		selectionUI.SetCustomizationCategoryFocus(category);
	}

	private void OnPlayerCustomizationModeChanged(CustomizationCategory category)
	{
		customizationCategory = category;
		UpdateCustomizationUI();
	}

	private void OnPlayerReadyChanged(int player, bool ready)
	{
		// A player turning ready off does nothing here.
		if (ready)
		{
			SelectionDone();
		}
	}

	private void SelectionDone()
	{
		// A won car is opened when it is taken
		if (carManager.IsCarUnlockable(carManager.SingleplayerSelectedCarIndex))
		{
			carManager.UnlockCar(carManager.SingleplayerSelectedCarIndex);
		}

		// The menu transition is passed as a callback, so it only happens once VehicleSelection
		// has finished deactivating.
		vehicleSelection.CallForDeactivate(GotoMenuState);
	}

	private void GotoMenuState()
	{
		stateMachine.GotoState<MenuState, MenuState.Data>(new MenuState.Data { MenuCarSpawnPosition = MenuCar.SpawnPosition.FallingPushed });
	}

	/// <summary>
	/// Refreshes the cached flags and every label for the newly shown car.
	/// </summary>
	private void OnPlayerVehicleSelectionChanged(int player, int selectedCarIndex)
	{
		selectedCarAvailable = carManager.IsCarAvailable(selectedCarIndex);
		selectedCarCustomizable = carManager.CarIsCustomizable(selectedCarIndex);
		selectedCarUnlockable = carManager.IsCarUnlockable(selectedCarIndex);

		selectionUI.SetCustomizationAvailable(selectedCarAvailable && selectedCarCustomizable && !selectedCarUnlockable);

		var wheels = carManager.CarHasCustomization(CustomizationCategory.Wheels, selectedCarIndex);
		var spoiler = carManager.CarHasCustomization(CustomizationCategory.Spoiler, selectedCarIndex);
		var sticker = carManager.CarHasCustomization(CustomizationCategory.Sticker, selectedCarIndex);
		selectionUI.SetCustomizationCategoriesEnabled(wheels, spoiler, sticker);

		var prevCarsUnlocked = carManager.AllPreviousCarsAvailable(selectedCarIndex);

		var selectedCarText = Localization.Instance.LocalizationModel.GetText("mainmenu-carselection-car") + " : " + carManager.CarName(selectedCarIndex);

		// Later checks may overwrite this text: unlockable gives the unlock prompt, a locked
		// spinner car whose earlier cars are available shows the missing points, and a locked car
		// outside the spinner shows its unlock hint.
		var actionTextLabelLoc = selectedCarAvailable ? "mainmenu-clickselect" : "mainmenu-locked";

		if (selectedCarUnlockable)
		{
			actionTextLabelLoc = "mainmenu-clickunlock";
		}

		var actionTextLabelColor = selectedCarAvailable ? "white" : "red";
		var actionText = Localization.Instance.LocalizationModel.GetText(actionTextLabelLoc).WrapInColor(actionTextLabelColor);

		if (!selectedCarAvailable && prevCarsUnlocked && carManager.CarIsAvailableInSpinner(selectedCarIndex))
		{
			// Your car is missing %x% points!
			var missingPoints = carManager.GetRequiredScoreToUnlock(selectedCarIndex) - PlayerData.LeftOverPoints;
			var requiredScore = missingPoints.ScoreToString().WrapInColor("red");
			actionText = Localization.Instance.LocalizationModel.GetFormattedText("mainmenu-scorerequired", requiredScore);
		}

		var carHasHint = !carManager.CarIsAvailableInSpinner(selectedCarIndex);

		if (!selectedCarAvailable && carHasHint)
		{
			actionText = carManager.UnlockHint(selectedCarIndex);
		}

		selectionUI.SetCar(selectedCarText);
		selectionUI.SetStatusLabel(actionText);
		// Selecting is allowed for available cars and for won cars that still need unlocking.
		selectionUI.SetSelectButtonVisible(selectedCarAvailable || selectedCarUnlockable);
		UpdateCarStatDisplay(selectedCarIndex);
	}

	/// <summary>
	/// Copies the model's base configuration into the scratch config and applies the car's
	/// upgrades, so the stats shown include upgrades. Nothing is shown when the car id is empty or
	/// the model has no configuration.
	/// </summary>
	private void UpdateCarStatDisplay(int index)
	{
		var carId = carManager.GetCarId(index);
		if (!string.IsNullOrEmpty(carId))
		{
			var carModelData = carManager.GetCarModelData(carId);

			if (carModelData.Configuration != null)
			{
				carModelData.Configuration.CopyTo(currentCarConfig);
				currentCarConfig.ApplyUpgrades(carId);

				selectionUI.SetCarStats(currentCarConfig);
			}
		}
	}

	private void OnPlayerVehicleCustomizationChanged(int player, int selectedCustomizationIndex)
	{
		selectionUI.SetCustomization(Car.Instance.CustomizationName(vehicleSelection.CustomizationCategory, selectedCustomizationIndex));
	}
}
