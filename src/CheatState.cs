/*
 * Runs the cheat code screen. Each entered code goes to Cheat.Activate with three callbacks:
 * valid, already active, and invalid. A valid code flashes feedback, shows a one-time popup about
 * highscores, then applies its effect in a switch. On free-to-play builds without a cheat
 * purchase, an invalid code shows a locked message and a one-time store offer. Automatic player
 * data writes are off while the screen is open and back on when it closes.
 */
using UnityEngine;

/// <summary>
/// State that handles the cheat screen
/// </summary>
public class CheatState : State
{
	[SerializeField]
	private CheatUI cheatUI;

	[SerializeField]
	private Car car;

	[SerializeField]
	private CameraManager cameraManager;

	[SerializeField]
	private ConfirmWidgetUI confirmWidget;

	protected override void OnActivate()
	{
		cheatUI.OnBackTapped += OnBackTapped;
		cheatUI.OnCheatEntered += OnCheatEntered;
		cheatUI.OnResetCheats += OnResetCheats;

		cheatUI.SetActive(true);

		// On free-to-play builds where cheats were bought, a fixed code is submitted on entry
		// through the same callbacks as typed input.
		if (PlatformDependent.FreeToPlay && PlayerData.BoughtCheats)
		{
			// enable the cheat menu for customers who bought cheats
			Cheat.Activate("1337", OnValidCodeEntered, OnActiveCodeEntered, OnInvalidCodeEntered);
		}

		PlayerData.AllowAutomaticWrite = false;
	}

	protected override void OnDeactivate()
	{
		cheatUI.OnBackTapped -= OnBackTapped;
		cheatUI.OnCheatEntered -= OnCheatEntered;
		cheatUI.OnResetCheats -= OnResetCheats;

		PlayerData.AllowAutomaticWrite = true;

		cheatUI.SetActive(false);
	}

	protected override void OnActiveUpdate()
	{
	}

	private void OnCheatEntered(string code)
	{
		Cheat.Activate(code, OnValidCodeEntered, OnActiveCodeEntered, OnInvalidCodeEntered);
	}

	private void OnActiveCodeEntered(CheatType cheat)
	{
		cheatUI.FlashCheatName(cheat.ToString() + " - " + Localization.Instance.LocalizationModel.GetText("cheats-already-active"));
	}

	private void OnInvalidCodeEntered()
	{
		var loc_key = "cheats-error";

		if (PlatformDependent.FreeToPlay && !PlayerData.BoughtCheats)
		{
			loc_key = "cheats-locked";

			if (!PlayerData.HasSeenCheatStorePopup)
			{
				// The flag is set before the popup is shown, so the store offer appears only once,
				// whatever the player answers.
				PlayerData.HasSeenCheatStorePopup = true;

				confirmWidget.Show(
					"confirm-cheat-store",
					true,
					() =>
					{
						// Accepting opens the store; the empty cancel action just closes the
						// popup.
						stateMachine.GotoState<StoreState>();
					},
					() => { },
					TextAnchor.UpperLeft,
					true);
			}
		}

		cheatUI.FlashCheatName(Localization.Instance.LocalizationModel.GetText(loc_key));
	}

	private void OnValidCodeEntered(CheatType cheat)
	{
		Audio.Instance.PlayFMOD("UI/ValidCheatEntered");
		cheatUI.FlashButtonBackground();
		cheatUI.FlashCheatName(cheat.ToString());
		cheatUI.UpdateCheats();
		cheatUI.UpdateHighscoreInfo();

		if (!PlayerData.HasSeenCheatHighscorePopup)
		{
			// Same one-time pattern as the store offer: the highscore warning is marked as seen
			// before it is shown.
			PlayerData.HasSeenCheatHighscorePopup = true;

			confirmWidget.Show(
				"confirm-cheat-no-highscore",
				true,
				() => {},
				null,
				TextAnchor.UpperCenter,
				true);
		}

		// Runs after the shared feedback above; cheat types without a case here get only that
		// feedback.
		switch (cheat)
		{
			case CheatType.ResetCheats:
				OnResetCheats();
				break;
			case CheatType.ShowCheatMenu:
				cheatUI.UpdateCheatList();
				break;
			case CheatType.UnlockRainbowWheels:
				car.CarCustomizationsLibrary.Unlock(CustomizationCategory.Wheels, "happy-wheels");
				break;
			case CheatType.Night:
				ArenaEffectsManager.Instance.Darkmode = true;
				break;
			case CheatType.UnlockHoverboard:
				car.WinCarById("hoverboard");
				break;
			case CheatType.UnlockAllWheels:
				car.UnlockAllCustomizationInCategory(CustomizationCategory.Wheels);
				break;
			case CheatType.UnlockAllSpoilers:
				car.UnlockAllCustomizationInCategory(CustomizationCategory.Spoiler);
				break;
			case CheatType.UnlockAllStickers:
				car.UnlockAllCustomizationInCategory(CustomizationCategory.Sticker);
				break;
			case CheatType.UnlockAllNormalCars:
				car.UnlockCars(CarType.Spinner);
				break;
			case CheatType.UnlockAllSecretCars:
				car.UnlockCars(CarType.Special);
				break;
			case CheatType.GetCoins:
				Coins.Add(1000);
				break;
			case CheatType.UnlockBowlArena:
				PlayerData.UnlockLevel(LevelName.SkatePark);
				break;
			case CheatType.UnlockCityArena:
				PlayerData.UnlockLevel(LevelName.City);
				break;
			case CheatType.WeirdFont:
				// Uses the first language named "Unknown"; if no language has that name, the
				// language stays unchanged.
				for (int i = 0; i < Localization.Instance.AvailableLanguages.Length; i++)
				{
					LanguageData language = Localization.Instance.AvailableLanguages[i];

					if (language.name == "Unknown")
					{
						Localization.Instance.SetLanguage(i);
						break;
					}
				}
				break;
			case CheatType.Pixelize:
				Visual.Instance.ApplyPixelizationEffect(cameraManager.MenuCamera.Camera);
				break;
			case CheatType.UpgradeCarMax:
				var upgrades = PlayerData.GetCarUpgrades(Car.Instance.SingleplayerSelectedCarId);
				for (int i = 0; i < upgrades.Length; i++)
				{
					// Sets both the current and the unlocked level of every upgrade on the
					// selected car, then saves the array back.
					upgrades[i].Current = upgrades[i].Unlocked = 5;
				}
				PlayerData.SetCarUpgrades(Car.Instance.SingleplayerSelectedCarId, upgrades);
				break;

		}

		
	}

	/// <summary>
	/// Clears every cheat, then sets dark mode off and the language to index 0 and refreshes the
	/// cheat lists. It runs from the reset button and from the ResetCheats code.
	/// </summary>
	private void OnResetCheats()
	{
		Cheat.ResetAll();

		ArenaEffectsManager.Instance.Darkmode = false;
		Localization.Instance.SetLanguage(0);
		Visual.Instance.ApplyPixelizationEffect(cameraManager.MenuCamera.Camera);

		cheatUI.UpdateCheats();
		cheatUI.UpdateCheatList();
		cheatUI.UpdateHighscoreInfo();

		cheatUI.FlashCheatName(Localization.Instance.LocalizationModel.GetText("cheats-cleared"));
		cheatUI.FlashButtonBackground();
	}

	private void OnBackTapped()
	{
		stateMachine.GotoState<SettingsState>();
	}
}
