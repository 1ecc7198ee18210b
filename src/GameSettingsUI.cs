using System;

public class GameSettingsUI : BaseAudioSettingsUI
{
	public Action OnTapReset;

	public Action OnTapMenu;

	public Action OnTapRestart;

	public Action OnTapControls;

	protected override void OnInitialize()
	{
		base.OnInitialize();
		ToggleSetting toggleSetting = CreateToggleSetting();
		ToggleSetting toggleSetting2 = CreateToggleSetting();
		ToggleSetting toggleSetting3 = CreateToggleSetting();
		ToggleSetting toggleSetting4 = CreateToggleSetting();
		ToggleSetting toggleSetting5 = CreateToggleSetting();
		toggleSetting3.Setup("pausemenu-reset", OnTapResetButton);
		toggleSetting4.Setup("pausemenu-restart", OnTapRestartButton);
		toggleSetting5.Setup("pausemenu-exit", OnTapMenuButton);
		toggleSetting2.Setup("settings-controls", OnTapControlsButton);
		toggleSetting.Setup("settings-vibration", OnTapVibration, cloudVariable: true);
		if (PlatformDependent.NintendoSwitchOnDevice)
		{
			ActiveNavigationOptions.Add(toggleSetting);
			ActiveNavigationOptions.Add(toggleSetting2);
		}
		ActiveNavigationOptions.Add(toggleSetting3);
		ActiveNavigationOptions.Add(toggleSetting4);
		ActiveNavigationOptions.Add(toggleSetting5);
		InitializeNavigation();
		SetExitButtonLabel("pausemenu-continue");
	}

	private void OnTapControlsButton(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue && OnTapControls != null)
		{
			OnTapControls();
		}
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

	private void OnTapResetButton(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue && OnTapReset != null)
		{
			OnTapReset();
		}
	}

	private void OnTapMenuButton(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue && OnTapMenu != null)
		{
			OnTapMenu();
		}
	}

	private void OnTapRestartButton(bool toggleValue, ToggleSetting setting)
	{
		if (toggleValue && OnTapRestart != null)
		{
			OnTapRestart();
		}
	}
}
