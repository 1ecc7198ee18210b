/*
 * Builds the main-menu settings screen from plain buttons (cheats, a social link, and quit on
 * Android only) and toggle entries grouped into containers. Platform flags decide which containers
 * exist and which are added to navigation. Value entries change a stored preference or singleton
 * state on a true toggle, then rewrite their label from the stored value, so one handler both
 * changes and refreshes. Other entries forward taps to public Action fields. OnActivate and
 * OnDeactivate pair the replay-status subscription so the replay label follows changes made
 * elsewhere while the screen is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuSettingsUI : BaseAudioSettingsUI
{
	public Action OnCreditsTapped;

	public Action OnTutorialTapped;

	public Action OnCheatsTapped;

	public Action OnControlSchemeScreenTapped;

	public Action OnLanguageTapped;

	public Action OnQuitGameTapped;

	[SerializeField]
	private Button cheatButton;

	[SerializeField]
	private GameObject cheatNewIcon;

	[SerializeField]
	private Button facebookButton;

	[SerializeField]
	private Button quitButton;

	[SerializeField]
	private Text versionText;

	/// <summary>
	/// Kept as a field, unlike the other entries, because OnReplayStatusChanged has to reach it
	/// after initialization.
	/// </summary>
	private ToggleSetting replaySetting;

	protected override void OnInitialize()
	{
		base.OnInitialize();
		cheatButton.onClick.AddListener(OnTapCheat);
		facebookButton.onClick.AddListener(OnTapFacebook);
		// Only Android gets a quit listener; on other platforms the button is hidden and has no
		// listener.
		if (PlatformDependent.Android)
		{
			quitButton.onClick.AddListener(OnTapQuit);
			quitButton.gameObject.SetActive(true);
		}
		else
		{
			quitButton.gameObject.SetActive(false);
		}
		// The effects entry is always created and set up, but it only joins the graphics row when
		// post-processing is supported.
		ToggleSetting effectsSetting = CreateToggleSetting();
		ToggleSetting graphicsSetting = CreateToggleSetting();
		SettingContainer graphicsContainer = CreateContainer();
		graphicsContainer.Add(graphicsSetting);
		if (Visual.PostProcessingSupported)
		{
			graphicsContainer.Add(effectsSetting);
		}
		ToggleSetting languageSetting = CreateToggleSetting();
		ToggleSetting cloudSetting = CreateToggleSetting();
		SettingContainer languageContainer = CreateContainer();
		languageContainer.Add(languageSetting);
		if (PlatformDependent.AllowCloudSyncing)
		{
			languageContainer.Add(cloudSetting);
		}
		ToggleSetting vibrationSetting = CreateToggleSetting();
		ToggleSetting controlSchemeSetting = CreateToggleSetting();
		ToggleSetting controlsVisibleSetting = CreateToggleSetting();
		SettingContainer touchControlsContainer = CreateContainer();
		// Both the touch and the remote control rows are built, but at most one is added to
		// navigation below.
		touchControlsContainer.Add(controlSchemeSetting);
		touchControlsContainer.Add(controlsVisibleSetting);
		ToggleSetting controlSchemeScreenSetting = CreateToggleSetting();
		ToggleSetting tiltSensitivitySetting = CreateToggleSetting();
		SettingContainer remoteControlsContainer = CreateContainer();
		remoteControlsContainer.Add(controlSchemeScreenSetting);
		remoteControlsContainer.Add(tiltSensitivitySetting);
		replaySetting = CreateToggleSetting();
		ToggleSetting creditsSetting = CreateToggleSetting();
		ToggleSetting tutorialSetting = CreateToggleSetting();
		SettingContainer aboutContainer = CreateContainer();
		aboutContainer.Add(creditsSetting);
		aboutContainer.Add(tutorialSetting);
		effectsSetting.Setup("settings-effects", OnTapFX, hasValue: true);
		graphicsSetting.Setup("settings-graphics", OnTapQuality, hasValue: true);
		languageSetting.Setup("settings-language", OnTapLanguage, hasValue: true);
		cloudSetting.Setup("settings-cloud", OnTapCloud);
		vibrationSetting.Setup("settings-vibration", OnTapVibration, hasValue: true);
		controlSchemeSetting.Setup("settings-controls", OnTapControlScheme, hasValue: true);
		controlsVisibleSetting.Setup("settings-controls-visible", OnTapControlVisible, hasValue: true);
		// Uses the same label key as the touch scheme entry, but has no value: it raises
		// OnControlSchemeScreenTapped instead of cycling a scheme.
		controlSchemeScreenSetting.Setup("settings-controls", OnTapControlSchemeScreen);
		tiltSensitivitySetting.Setup("settings-tilt-sensitivty", OnTapTiltSensitivity, hasValue: true);
		replaySetting.Setup("settings-replayrecording", OnTapReplay, hasValue: true);
		creditsSetting.Setup("settings-credits", OnTapCredits);
		tutorialSetting.Setup("settings-tutorial", OnTapTutorial);
		ActiveNavigationOptions.Add(graphicsContainer);
		ActiveNavigationOptions.Add(languageContainer);
		if (PlatformDependent.NintendoSwitch)
		{
			ActiveNavigationOptions.Add(vibrationSetting);
		}
		// tvOS takes precedence, so a tvOS build never shows the touch row even if on-screen touch
		// controls are allowed.
		if (PlatformDependent.tvOS)
		{
			ActiveNavigationOptions.Add(remoteControlsContainer);
		}
		else if (PlatformDependent.AllowOnScreenTouchControls)
		{
			ActiveNavigationOptions.Add(touchControlsContainer);
		}
		if (PlatformDependent.AllowReplayRecording)
		{
			ActiveNavigationOptions.Add(replaySetting);
		}
		ActiveNavigationOptions.Add(aboutContainer);
		InitializeNavigation();
		// Runs after InitializeNavigation so this override sticks: moving up from music now
		// reaches the cheat button. Navigation is a struct, so the copy is edited and then
		// assigned back.
		UnityEngine.UI.Navigation navigation = musicSetting.Navigation;
		navigation.mode = UnityEngine.UI.Navigation.Mode.Explicit;
		navigation.selectOnUp = cheatButton;
		musicSetting.Navigation = navigation;
		versionText.text = "v1.9." + 27;
	}

	private void OnTapQuit()
	{
		if (OnQuitGameTapped != null)
		{
			OnQuitGameTapped();
		}
	}

	protected override void OnActivate()
	{
		// The matching -= in OnDeactivate keeps the subscription balanced across repeated
		// activations.
		Singleton<Replay>.Instance.OnUseReplayStatusChanged += OnReplayStatusChanged;
		// The new-icon is set on every activation, so it turns off again once HasSeenCheats
		// becomes true.
		if (PlatformDependent.FreeToPlay && PlayerData.BoughtCheats && !PlayerData.HasSeenCheats)
		{
			cheatNewIcon.gameObject.SetActive(value: true);
		}
		else
		{
			cheatNewIcon.gameObject.SetActive(value: false);
		}
	}

	protected override void OnDeactivate()
	{
		Singleton<Replay>.Instance.OnUseReplayStatusChanged -= OnReplayStatusChanged;
	}

	private void OnReplayStatusChanged()
	{
		// Passing false refreshes only the label, without calling ToggleRecording again.
		OnTapReplay(toggleValue: false, replaySetting);
	}

	private void OnTapFacebook()
	{
		Application.OpenURL("https://www.facebook.com/example-studio");
	}

	private void OnTapCloud(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue)
		{
			// If the service is already initialized, a tap forces a sync. Otherwise it initializes
			// and stores CloudServicesAuthFailed as the inverse of the success flag; that path
			// does not force a sync.
			if (CloudSyncService.Instance.Initialized)
			{
				CloudSyncService.Instance.ForceSync();
			}
			else
			{
				CloudSyncService.Instance.Initialise(delegate(bool success)
				{
					PlayerData.CloudServicesAuthFailed = !success;
				});
			}
		}
	}

	private void OnTapLanguage(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue)
		{
			Singleton<Localization>.Instance.ChangeLanguage(1);
		}
		// Read after any change, so a false toggle simply shows the current language name.
		setting.Value = Singleton<Localization>.Instance.LanguageName;
	}

	private void OnTapFX(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue)
		{
			Singleton<Visual>.Instance.SetNextEffectsProfile();
		}
		// The FX and quality handlers each advance to the next option on a true toggle, then show
		// the name read back from Visual.
		setting.Value = Singleton<Visual>.Instance.GetCurrentProfileName();
	}

	private void OnTapQuality(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue)
		{
			Singleton<Visual>.Instance.SetNextQualityLevel();
		}
		setting.Value = Singleton<Visual>.Instance.GetCurrentQualityLevelName();
	}

	private void OnTapControlScheme(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue)
		{
			// Advances the scheme with Next(). The label key is "settings-controls-" plus the
			// lowercased enum name.
			PlayerData.SelectedControlScheme = PlayerData.SelectedControlScheme.Next();
		}
		setting.ValueKey = "settings-controls-" + PlayerData.SelectedControlScheme.ToString().ToLower();
	}

	private void OnTapControlVisible(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue)
		{
			PlayerData.ShowControls = !PlayerData.ShowControls;
		}
		// bool.ToString gives "True" or "False", so the keys become "settings-show-controls-true"
		// or "settings-show-controls-false".
		setting.ValueKey = "settings-show-controls-" + PlayerData.ShowControls.ToString().ToLower();
	}

	private void OnTapControlSchemeScreen(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue && OnControlSchemeScreenTapped != null)
		{
			OnControlSchemeScreenTapped();
		}
	}

	private void OnTapTiltSensitivity(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue)
		{
			// Cycles through 1 to 10: 3 becomes 4, and 10 becomes 11, which wraps to 1. A stored 0
			// becomes 1.
			int sensitivity = PlayerData.TiltSensitivity;
			sensitivity++;
			if (sensitivity > 10)
			{
				sensitivity = 1;
			}
			PlayerData.TiltSensitivity = sensitivity;
		}
		setting.Value = PlayerData.TiltSensitivity.ToString();
	}

	private void OnTapVibration(bool toggleValue, ToggleSetting setting)
	{
		bool vibrationEnabled = PlayerData.VibrationEnabled;
		if (toggleValue)
		{
			vibrationEnabled = !vibrationEnabled;
			Singleton<VibrationManager>.Instance.SetVibrationEnabled(vibrationEnabled);
		}
		setting.ValueKey = !vibrationEnabled ? "settings-bool-off" : "settings-bool-on";
	}

	private void OnTapReplay(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue)
		{
			Singleton<Replay>.Instance.ToggleRecording();
		}
		// The label reads the stored flag after ToggleRecording instead of tracking a local value.
		setting.ValueKey = !PlayerData.UseReplayRecording ? "settings-bool-off" : "settings-bool-on";
	}

	private void OnTapCredits(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue && OnCreditsTapped != null)
		{
			OnCreditsTapped();
		}
	}

	private void OnTapTutorial(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue && OnTutorialTapped != null)
		{
			OnTutorialTapped();
		}
	}

	private void OnTapCheat()
	{
		// The button sound plays even when no listener is attached.
		Audio.PlayButtonSound();
		if (OnCheatsTapped != null)
		{
			OnCheatsTapped();
		}
	}
}
