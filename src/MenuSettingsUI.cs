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

	private ToggleSetting replaySetting;

	protected override void OnInitialize()
	{
		base.OnInitialize();
		cheatButton.onClick.AddListener(OnTapCheat);
		facebookButton.onClick.AddListener(OnTapFacebook);
		if (PlatformDependent.Android)
		{
			quitButton.onClick.AddListener(OnTapQuit);
			quitButton.gameObject.SetActive(value: true);
		}
		else
		{
			quitButton.gameObject.SetActive(value: false);
		}
		ToggleSetting toggleSetting = CreateToggleSetting();
		ToggleSetting toggleSetting2 = CreateToggleSetting();
		SettingContainer settingContainer = CreateContainer();
		settingContainer.Add(toggleSetting2);
		if (Visual.PostProcessingSupported)
		{
			settingContainer.Add(toggleSetting);
		}
		ToggleSetting toggleSetting3 = CreateToggleSetting();
		ToggleSetting toggleSetting4 = CreateToggleSetting();
		SettingContainer settingContainer2 = CreateContainer();
		settingContainer2.Add(toggleSetting3);
		if (PlatformDependent.AllowCloudSyncing)
		{
			settingContainer2.Add(toggleSetting4);
		}
		ToggleSetting toggleSetting5 = CreateToggleSetting();
		ToggleSetting toggleSetting6 = CreateToggleSetting();
		ToggleSetting toggleSetting7 = CreateToggleSetting();
		SettingContainer settingContainer3 = CreateContainer();
		settingContainer3.Add(toggleSetting6);
		settingContainer3.Add(toggleSetting7);
		ToggleSetting toggleSetting8 = CreateToggleSetting();
		ToggleSetting toggleSetting9 = CreateToggleSetting();
		SettingContainer settingContainer4 = CreateContainer();
		settingContainer4.Add(toggleSetting8);
		settingContainer4.Add(toggleSetting9);
		replaySetting = CreateToggleSetting();
		ToggleSetting toggleSetting10 = CreateToggleSetting();
		ToggleSetting toggleSetting11 = CreateToggleSetting();
		SettingContainer settingContainer5 = CreateContainer();
		settingContainer5.Add(toggleSetting10);
		settingContainer5.Add(toggleSetting11);
		toggleSetting.Setup("settings-effects", OnTapFX, cloudVariable: true);
		toggleSetting2.Setup("settings-graphics", OnTapQuality, cloudVariable: true);
		toggleSetting3.Setup("settings-language", OnTapLanguage, cloudVariable: true);
		toggleSetting4.Setup("settings-cloud", OnTapCloud);
		toggleSetting5.Setup("settings-vibration", OnTapVibration, cloudVariable: true);
		toggleSetting6.Setup("settings-controls", OnTapControlScheme, cloudVariable: true);
		toggleSetting7.Setup("settings-controls-visible", OnTapControlVisible, cloudVariable: true);
		toggleSetting8.Setup("settings-controls", OnTapControlSchemeScreen);
		toggleSetting9.Setup("settings-tilt-sensitivty", OnTapTiltSensitivity, cloudVariable: true);
		replaySetting.Setup("settings-replayrecording", OnTapReplay, cloudVariable: true);
		toggleSetting10.Setup("settings-credits", OnTapCredits);
		toggleSetting11.Setup("settings-tutorial", OnTapTutorial);
		ActiveNavigationOptions.Add(settingContainer);
		ActiveNavigationOptions.Add(settingContainer2);
		if (PlatformDependent.NintendoSwitch)
		{
			ActiveNavigationOptions.Add(toggleSetting5);
		}
		if (PlatformDependent.tvOS)
		{
			ActiveNavigationOptions.Add(settingContainer4);
		}
		else if (PlatformDependent.AllowOnScreenTouchControls)
		{
			ActiveNavigationOptions.Add(settingContainer3);
		}
		if (PlatformDependent.AllowReplayRecording)
		{
			ActiveNavigationOptions.Add(replaySetting);
		}
		ActiveNavigationOptions.Add(settingContainer5);
		InitializeNavigation();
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
		Singleton<Replay>.Instance.OnUseReplayStatusChanged += OnReplayStatusChanged;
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
		OnTapReplay(toggleValue: false, replaySetting);
	}

	private void OnTapFacebook()
	{
		Application.OpenURL("https://www.facebook.com/example-studio");
	}

	private void OnTapCloud(bool arg0, ToggleSetting arg1)
	{
		if (arg0)
		{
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

	private void OnTapLanguage(bool arg0, ToggleSetting arg1)
	{
		if (arg0)
		{
			Singleton<Localization>.Instance.ChangeLanguage(1);
		}
		arg1.Value = Singleton<Localization>.Instance.LanguageName;
	}

	private void OnTapFX(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue)
		{
			Singleton<Visual>.Instance.SetNextEffectsProfile();
		}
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
			ControlSchemeName selectedControlScheme = PlayerData.SelectedControlScheme;
			selectedControlScheme = selectedControlScheme.Next();
			PlayerData.SelectedControlScheme = selectedControlScheme;
		}
		setting.ValueKey = "settings-controls-" + PlayerData.SelectedControlScheme.ToString().ToLower();
	}

	private void OnTapControlVisible(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue)
		{
			bool showControls = PlayerData.ShowControls;
			PlayerData.ShowControls = !showControls;
		}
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
			int num = PlayerData.TiltSensitivity;
			num++;
			if (num > 10)
			{
				num = 1;
			}
			PlayerData.TiltSensitivity = num;
		}
		setting.Value = PlayerData.TiltSensitivity.ToString();
	}

	private void OnTapVibration(bool toggleValue, ToggleSetting setting)
	{
		bool flag = PlayerData.VibrationEnabled;
		if (toggleValue)
		{
			flag = !flag;
			Singleton<VibrationManager>.Instance.SetVibrationEnabled(flag);
		}
		setting.ValueKey = ((!flag) ? "settings-bool-off" : "settings-bool-on");
	}

	private void OnTapReplay(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue)
		{
			Singleton<Replay>.Instance.ToggleRecording();
		}
		setting.ValueKey = ((!PlayerData.UseReplayRecording) ? "settings-bool-off" : "settings-bool-on");
	}

	private void OnTapCredits(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue && OnCreditsTapped != null)
		{
			OnCreditsTapped();
		}
	}

	private void OnTapTutorial(bool toggleValue, ToggleSetting arg1)
	{
		if (toggleValue && OnTutorialTapped != null)
		{
			OnTutorialTapped();
		}
	}

	private void OnTapCheat()
	{
		Audio.PlayButtonSound();
		if (OnCheatsTapped != null)
		{
			OnCheatsTapped();
		}
	}
}
