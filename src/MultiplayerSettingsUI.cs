/// <summary>
/// Builds the multiplayer setup list of seven toggle entries; each tap on a true toggle cycles or
/// flips a PlayerData multiplayer option, and every call rewrites the label. The time, checkpoints,
/// crown-time and virus entries are kept in fields, so the public Set...Label methods can refresh
/// their text both from outside and from the tap handlers. Those methods and EnableTimeLimit do
/// nothing until OnInitialize has created the fields. Numeric options wrap within fixed ranges, and
/// a false toggle only refreshes the label.
/// </summary>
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
			// Zero and negative minutes show the unavailable text. Positive minutes are formatted
			// into the time label, which lets the 0 step of OnToggleTime mean "no limit".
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
			// Built as the number, a space and the localized time word, e.g. 60 followed by the
			// "hud-label-time" text.
			crownTimeSetting.Value = crownTime + " " + Singleton<Localization>.Instance.LocalizationModel.GetText("hud-label-time");
		}
	}

	public void SetVirusTimeLimitLabel(int minutes)
	{
		if (!(virusTimeLimitSetting == null))
		{
			// Unlike SetTimeLimitLabel, this has no zero case, because OnTapVirustime never stores
			// a value below 1.
			virusTimeLimitSetting.Value = Singleton<Localization>.Instance.LocalizationModel.GetFormattedText("multiplayer-setup-time-label", minutes);
		}
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();
		timeSetting = CreateToggleSetting();
		ToggleSetting markerSetting = CreateToggleSetting();
		ToggleSetting upgradesSetting = CreateToggleSetting();
		ToggleSetting boostSetting = CreateToggleSetting();
		checkpointsSetting = CreateToggleSetting();
		crownTimeSetting = CreateToggleSetting();
		virusTimeLimitSetting = CreateToggleSetting();
		timeSetting.Setup("multiplayer-setup-time-limit", OnToggleTime, hasValue: true);
		markerSetting.Setup("multiplayer-setup-marker", OnTapPlayerMarker, hasValue: true);
		upgradesSetting.Setup("multiplayer-setup-no-upgrades", OnTapDefaultCars, hasValue: true);
		boostSetting.Setup("multiplayer-setup-boost", OnTapBoost, hasValue: true);
		checkpointsSetting.Setup("multiplayer-setup-checkpoints", OnTapCheckpoints, hasValue: true);
		crownTimeSetting.Setup("multiplayer-setup-crowntime", OnTapCrowntime, hasValue: true);
		virusTimeLimitSetting.Setup("multiplayer-setup-virustime", OnTapVirustime, hasValue: true);
		ActiveNavigationOptions.Add(timeSetting);
		ActiveNavigationOptions.Add(markerSetting);
		ActiveNavigationOptions.Add(upgradesSetting);
		ActiveNavigationOptions.Add(boostSetting);
		ActiveNavigationOptions.Add(checkpointsSetting);
		ActiveNavigationOptions.Add(crownTimeSetting);
		ActiveNavigationOptions.Add(virusTimeLimitSetting);
		InitializeNavigation();
	}

	private void OnTapVirustime(bool toggle, ToggleSetting setting)
	{
		if (toggle)
		{
			// Cycles through 1 to 10: 10 becomes 11, which wraps to 1.
			int virusTimeLimit = PlayerData.MultiplayerVirusTimeLimit + 1;
			if (virusTimeLimit >= 11)
			{
				virusTimeLimit = 1;
			}
			PlayerData.MultiplayerVirusTimeLimit = virusTimeLimit;
		}
		SetVirusTimeLimitLabel(PlayerData.MultiplayerVirusTimeLimit);
	}

	private void OnTapCrowntime(bool toggle, ToggleSetting setting)
	{
		if (toggle)
		{
			// Steps by 30 within 30 to 120: 30, 60, 90, 120, then 150 is at least 121 and wraps to
			// 30. A stored 0 becomes 30.
			int crownTime = PlayerData.MultiplayerCrownTime + 30;
			if (crownTime >= 121)
			{
				crownTime = 30;
			}
			PlayerData.MultiplayerCrownTime = crownTime;
		}
		SetCrownTimeLabel(PlayerData.MultiplayerCrownTime);
	}

	private void OnToggleTime(bool toggle, ToggleSetting setting)
	{
		if (toggle)
		{
			// The range is 0 to 10 and includes 0: 10 becomes 11, which wraps to 0, and the label
			// then shows the unavailable text.
			int timeLimit = PlayerData.MultiplayerTimeLimit + 1;
			if (timeLimit >= 11)
			{
				timeLimit = 0;
			}
			PlayerData.MultiplayerTimeLimit = timeLimit;
		}
		SetTimeLimitLabel(PlayerData.MultiplayerTimeLimit);
	}

	private void OnTapCheckpoints(bool toggle, ToggleSetting setting)
	{
		if (toggle)
		{
			// Cycles through 1 to 20: 20 becomes 21, which wraps to 1.
			int checkpoints = PlayerData.MultiplayerCheckpoints + 1;
			if (checkpoints >= 21)
			{
				checkpoints = 1;
			}
			PlayerData.MultiplayerCheckpoints = checkpoints;
		}
		SetCheckpointsLabel(PlayerData.MultiplayerCheckpoints);
	}

	private void OnTapPlayerMarker(bool toggleValue, ToggleSetting setting)
	{
		// The new value is stored immediately, and the label comes from the local copy. This is
		// the same flip pattern used by the upgrades and boost handlers below.
		bool showMarkers = PlayerData.MultiplayerShowMarkers;
		if (toggleValue)
		{
			showMarkers = !showMarkers;
			PlayerData.MultiplayerShowMarkers = showMarkers;
		}
		setting.ValueKey = !showMarkers ? "settings-bool-off" : "settings-bool-on";
	}

	private void OnTapDefaultCars(bool toggleValue, ToggleSetting setting)
	{
		bool upgrades = PlayerData.MultiplayerUpgrades;
		if (toggleValue)
		{
			upgrades = !upgrades;
			PlayerData.MultiplayerUpgrades = upgrades;
		}
		setting.ValueKey = !upgrades ? "settings-bool-off" : "settings-bool-on";
	}

	private void OnTapBoost(bool toggleValue, ToggleSetting setting)
	{
		bool boost = PlayerData.MultiplayerBoost;
		if (toggleValue)
		{
			boost = !boost;
			PlayerData.MultiplayerBoost = boost;
		}
		setting.ValueKey = !boost ? "settings-bool-off" : "settings-bool-on";
	}
}
