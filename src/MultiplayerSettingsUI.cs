public class MultiplayerSettingsUI : BaseToggleUI
{
	private ToggleSetting timeSetting;

	private ToggleSetting checkpointsSetting;

	private ToggleSetting crownTimeSetting;

	private ToggleSetting virusTimeLimitSetting;

	public void SetTimeLimitLabel(int minutes)
	{
		if (!(timeSetting == null))
		{
			if (minutes > 0)
			{
				timeSetting.Value = Singleton<Localization>.Instance.LocalizationModel.GetFormattedText("multiplayer-setup-time-label", minutes);
			}
			else
			{
				timeSetting.Value = Singleton<Localization>.Instance.LocalizationModel.GetText("multiplayer-setup-time-unavailable");
			}
		}
	}

	public void EnableTimeLimit(bool enable)
	{
		if (!(timeSetting == null))
		{
			timeSetting.SetInteractable(enable);
		}
	}

	public void SetCheckpointsLabel(int checkpoints)
	{
		if (!(checkpointsSetting == null))
		{
			checkpointsSetting.Value = checkpoints.ToString();
		}
	}

	public void SetCrownTimeLabel(int crownTime)
	{
		if (!(crownTimeSetting == null))
		{
			crownTimeSetting.Value = crownTime + " " + Singleton<Localization>.Instance.LocalizationModel.GetText("hud-label-time");
		}
	}

	public void SetVirusTimeLimitLabel(int minutes)
	{
		if (!(virusTimeLimitSetting == null))
		{
			virusTimeLimitSetting.Value = Singleton<Localization>.Instance.LocalizationModel.GetFormattedText("multiplayer-setup-time-label", minutes);
		}
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();
		timeSetting = CreateToggleSetting();
		ToggleSetting toggleSetting = CreateToggleSetting();
		ToggleSetting toggleSetting2 = CreateToggleSetting();
		ToggleSetting toggleSetting3 = CreateToggleSetting();
		checkpointsSetting = CreateToggleSetting();
		crownTimeSetting = CreateToggleSetting();
		virusTimeLimitSetting = CreateToggleSetting();
		timeSetting.Setup("multiplayer-setup-time-limit", OnToggleTime, cloudVariable: true);
		toggleSetting.Setup("multiplayer-setup-marker", OnTapPlayerMarker, cloudVariable: true);
		toggleSetting2.Setup("multiplayer-setup-no-upgrades", OnTapDefaultCars, cloudVariable: true);
		toggleSetting3.Setup("multiplayer-setup-boost", OnTapBoost, cloudVariable: true);
		checkpointsSetting.Setup("multiplayer-setup-checkpoints", OnTapCheckpoints, cloudVariable: true);
		crownTimeSetting.Setup("multiplayer-setup-crowntime", OnTapCrowntime, cloudVariable: true);
		virusTimeLimitSetting.Setup("multiplayer-setup-virustime", OnTapVirustime, cloudVariable: true);
		ActiveNavigationOptions.Add(timeSetting);
		ActiveNavigationOptions.Add(toggleSetting);
		ActiveNavigationOptions.Add(toggleSetting2);
		ActiveNavigationOptions.Add(toggleSetting3);
		ActiveNavigationOptions.Add(checkpointsSetting);
		ActiveNavigationOptions.Add(crownTimeSetting);
		ActiveNavigationOptions.Add(virusTimeLimitSetting);
		InitializeNavigation();
	}

	private void OnTapVirustime(bool toggle, ToggleSetting setting)
	{
		if (toggle)
		{
			int num = PlayerData.MultiplayerVirusTimeLimit + 1;
			if (num >= 11)
			{
				num = 1;
			}
			PlayerData.MultiplayerVirusTimeLimit = num;
		}
		SetVirusTimeLimitLabel(PlayerData.MultiplayerVirusTimeLimit);
	}

	private void OnTapCrowntime(bool toggle, ToggleSetting setting)
	{
		if (toggle)
		{
			int num = PlayerData.MultiplayerCrownTime + 30;
			if (num >= 121)
			{
				num = 30;
			}
			PlayerData.MultiplayerCrownTime = num;
		}
		SetCrownTimeLabel(PlayerData.MultiplayerCrownTime);
	}

	private void OnToggleTime(bool toggle, ToggleSetting setting)
	{
		if (toggle)
		{
			int num = PlayerData.MultiplayerTimeLimit + 1;
			if (num >= 11)
			{
				num = 0;
			}
			PlayerData.MultiplayerTimeLimit = num;
		}
		SetTimeLimitLabel(PlayerData.MultiplayerTimeLimit);
	}

	private void OnTapCheckpoints(bool toggle, ToggleSetting setting)
	{
		if (toggle)
		{
			int num = PlayerData.MultiplayerCheckpoints + 1;
			if (num >= 21)
			{
				num = 1;
			}
			PlayerData.MultiplayerCheckpoints = num;
		}
		SetCheckpointsLabel(PlayerData.MultiplayerCheckpoints);
	}

	private void OnTapPlayerMarker(bool toggleValue, ToggleSetting setting)
	{
		bool flag = PlayerData.MultiplayerShowMarkers;
		if (toggleValue)
		{
			flag = !flag;
			PlayerData.MultiplayerShowMarkers = flag;
		}
		setting.ValueKey = ((!flag) ? "settings-bool-off" : "settings-bool-on");
	}

	private void OnTapDefaultCars(bool toggleValue, ToggleSetting setting)
	{
		bool flag = PlayerData.MultiplayerUpgrades;
		if (toggleValue)
		{
			flag = !flag;
			PlayerData.MultiplayerUpgrades = flag;
		}
		setting.ValueKey = ((!flag) ? "settings-bool-off" : "settings-bool-on");
	}

	private void OnTapBoost(bool toggleValue, ToggleSetting setting)
	{
		bool flag = PlayerData.MultiplayerBoost;
		if (toggleValue)
		{
			flag = !flag;
			PlayerData.MultiplayerBoost = flag;
		}
		setting.ValueKey = ((!flag) ? "settings-bool-off" : "settings-bool-on");
	}
}
