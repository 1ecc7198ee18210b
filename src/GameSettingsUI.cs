/*
 * Builds the in-game pause menu on top of the audio settings base as a list of tappable entries.
 * Each entry's handler either forwards a true toggle to one of the public Action fields or flips
 * vibration. The vibration and controls entries are added to navigation only on a Switch device,
 * while reset, restart and exit are always added. Navigation is built once all entries are in the
 * list.
 */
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
		// All five entries are created and set up, even the two that are left out of navigation
		// off the Switch.
		ToggleSetting vibrationSetting = CreateToggleSetting();
		ToggleSetting controlsSetting = CreateToggleSetting();
		ToggleSetting resetSetting = CreateToggleSetting();
		ToggleSetting restartSetting = CreateToggleSetting();
		ToggleSetting exitSetting = CreateToggleSetting();
		resetSetting.Setup("pausemenu-reset", OnTapResetButton);
		restartSetting.Setup("pausemenu-restart", OnTapRestartButton);
		exitSetting.Setup("pausemenu-exit", OnTapMenuButton);
		controlsSetting.Setup("settings-controls", OnTapControlsButton);
		// Only vibration has a value; when OnTapVibration is called with a false toggle it just
		// shows the stored on/off state.
		vibrationSetting.Setup("settings-vibration", OnTapVibration, hasValue: true);
		if (PlatformDependent.NintendoSwitchOnDevice)
		{
			ActiveNavigationOptions.Add(vibrationSetting);
			ActiveNavigationOptions.Add(controlsSetting);
		}
		ActiveNavigationOptions.Add(resetSetting);
		ActiveNavigationOptions.Add(restartSetting);
		ActiveNavigationOptions.Add(exitSetting);
		// This runs after every Add, so it works over the final entry list.
		InitializeNavigation();
		SetExitButtonLabel("pausemenu-continue");
	}

	private void OnTapControlsButton(bool toggleValue, ToggleSetting setting)
	{
		// A tap does nothing unless the toggle is true and a listener is attached to the Action.
		if (toggleValue && OnTapControls != null)
		{
			OnTapControls();
		}
	}

	private void OnTapVibration(bool toggleValue, ToggleSetting setting)
	{
		// The label comes from the local value just passed to VibrationManager, not a re-read of
		// PlayerData. For example, stored true plus a tap gives false and "settings-bool-off".
		bool vibrationEnabled = PlayerData.VibrationEnabled;
		if (toggleValue)
		{
			vibrationEnabled = !vibrationEnabled;
			Singleton<VibrationManager>.Instance.SetVibrationEnabled(vibrationEnabled);
		}
		setting.ValueKey = !vibrationEnabled ? "settings-bool-off" : "settings-bool-on";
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
