/*
 * Each property and helper reads or writes one PlayerPrefs key, returning a fixed default when the
 * key is absent; the challenge helpers build their keys from hashes, slots and levels. All writes
 * go through SetInt, SetFloat, SetString or DeleteKey, which call Changed; Changed sets the
 * unwritten flag and, when automatic writing is on, calls ForceWrite, which clears the flag, calls
 * PlayerPrefs.Save and raises OnWritingSave. Enums are saved by their number and enum names appear
 * inside many keys, so renaming or reordering members changes what a saved game reads back.
 */
using System;
using Rekt.Challenges;
using UnityEngine;

/// <summary>
/// The player's save data, kept in PlayerPrefs. Every change is written at once while automatic writing
/// is allowed; otherwise it waits in the cache until ForceWrite, SaveCachedValues or writing is allowed again.
/// </summary>
public static class PlayerData
{
	public static class Keys
	{
		public const string SELECTED_CAR = "selectedCar";
		public const string CAR_CUSTOMIZATION_PREFIX = "carCustomization";
		public const string MULTIPLAYER_SCORE_PREFIX = "multiplayerScore";
		public const string HAS_SEEN_PLAY_BUTTON = "hasSeenPlayButton";
		public const string CLICKED_COIN_DOUBLER = "clickedCoinDoubler";
		public const string SEEN_COIN_DOUBLER = "seenCoinDoubler";
		public const string TUTORIAL_SHOWN_REVERSE = "tutorialShownReverse";
		public const string TUTORIAL_SHOWN_RESET = "tutorialShownReset";
		public const string TUTORIAL_SHOWN_STEERING = "tutorialShownSteering";
		public const string TUTORIAL_SHOWN_FLIP = "tutorialShownFlip";
		public const string TUTORIAL_SHOWN_SPIN = "tutorialShownSpin";
		public const string TUTORIAL_SHOWN_STABILIZE = "tutorialShownStabilize";
		public const string TUTORIAL_SHOWN_LAND = "tutorialShownLand";
		public const string TUTORIAL_SHOWN_BRAKE = "tutorialShownBrake";
		public const string TUTORIAL_SHOWN_DRIFT = "tutorialShownDrift";
	}

	/// <summary>The progress of the challenges: pending challenges, their seeds and the completed counts.</summary>
	public static class Challenges
	{
		/// <summary>
		/// Keyed by the descriptor's Hash; 0 when the challenge has no saved index.
		/// </summary>
		public static int GetInstanceIndex(ChallengeDesciptor descriptor)
		{
			return GetInt("challengeInstance_" + descriptor.Hash, 0);
		}

		public static void SetInstanceIndex(ChallengeDesciptor descriptor, int index)
		{
			SetInt("challengeInstance_" + descriptor.Hash, index);
		}

		/// <summary>
		/// One seed per challenge hash and index, e.g. hash h and index 2 use the key
		/// challengeSeed_h_2; 0 when none is saved.
		/// </summary>
		public static int GetChallengeSeed(string hash, int index)
		{
			return GetInt("challengeSeed_" + hash + "_" + index, 0);
		}

		public static void SetChallengeSeed(string hash, int index, int seed)
		{
			SetInt("challengeSeed_" + hash + "_" + index, seed);
		}

		public static void DeleteChallengeSeed(string hash, int index)
		{
			DeleteKey("challengeSeed_" + hash + "_" + index);
		}

		/// <summary>
		/// Null, not an empty string, when the slot holds no pending challenge, because GetString
		/// returns the given default only for a missing key.
		/// </summary>
		public static string GetPendingChallengeHash(int slot)
		{
			return GetString("challengePending_" + slot, null);
		}

		public static void SetPendingChallengeHash(int slot, string hash)
		{
			SetString("challengePending_" + slot, hash);
		}

		public static void DeletePendingChallengeHash(int slot)
		{
			DeleteKey("challengePending_" + slot);
		}

		/// <summary>Counts a completed challenge in the total and in the selected level; returns the new total.</summary>
		public static int IncrementChallengesCompleted()
		{
			// The per-level count comes first, under challengesCompleted_ plus the level name;
			// each SetInt calls Changed, so with automatic writing on the save is written twice.
			SetInt(CompletedKey(SelectedLevel), GetCompletedChallengesCount(SelectedLevel) + 1);
			// The total lives under the LevelName.None key; e.g. a level count of 4 and a total of
			// 10 become 5 and 11, and 11 is returned.
			int total = GetCompletedChallengesCount() + 1;
			SetInt(CompletedKey(LevelName.None), total);
			return total;
		}

		/// <summary>
		/// Without an argument this reads the total across levels.
		/// </summary>
		public static int GetCompletedChallengesCount(LevelName level = LevelName.None)
		{
			return GetInt(CompletedKey(level), 0);
		}

		private static string CompletedKey(LevelName level)
		{
			return level == LevelName.None ? "challengesCompleted" : "challengesCompleted_" + level;
		}
	}

	/// <summary>
	/// Raised after every PlayerPrefs.Save made through ForceWrite, including saves with nothing
	/// pending.
	/// </summary>
	public static Action OnWritingSave;

	private static bool allowAutomaticWrite = true;
	private static bool hasUnwrittenChanges;

	public static bool AllowAutomaticWrite
	{
		get { return allowAutomaticWrite; }
		set
		{
			// Switching off only stops immediate writes; switching on writes at once if anything
			// changed while it was off.
			allowAutomaticWrite = value;
			if (value && hasUnwrittenChanges)
			{
				ForceWrite();
			}
		}
	}

	public static void ForceWrite()
	{
		// The flag is cleared before saving, so a change made by an OnWritingSave handler marks
		// the save dirty again.
		hasUnwrittenChanges = false;
		PlayerPrefs.Save();
		if (OnWritingSave != null)
		{
			OnWritingSave();
		}
	}

	/// <summary>
	/// With force false and automatic writing off this does nothing; otherwise it saves and raises
	/// OnWritingSave even when no change is pending.
	/// </summary>
	public static void SaveCachedValues(bool force)
	{
		if (force || allowAutomaticWrite)
		{
			ForceWrite();
		}
	}

	/// <summary>
	/// Every setter and DeleteKey ends here, so each single change is its own disk write while
	/// automatic writing is on.
	/// </summary>
	private static void Changed()
	{
		hasUnwrittenChanges = true;
		if (allowAutomaticWrite)
		{
			ForceWrite();
		}
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		Changed();
	}

	public static float GetFloat(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(key, defaultValue);
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
		Changed();
	}

	public static string GetString(string key, string defaultValue)
	{
		// HasKey lets the default be null; a stored empty string is returned as stored.
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : defaultValue;
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		Changed();
	}

	public static bool GetBool(string key, bool defaultValue = false)
	{
		// Bools are stored as ints; any non-zero value reads as true, and a missing key gives the
		// default.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public static void SetBool(string key, bool value)
	{
		// Goes through SetInt, so Changed runs once.
		SetInt(key, value ? 1 : 0);
	}

	public static void DeleteKey(string key)
	{
		// Removing a key counts as a change and is written like one.
		PlayerPrefs.DeleteKey(key);
		Changed();
	}

	// Versions and first start

	public static bool NewPlayer { get; set; }
	public static string FirstVersion { get { return GetString("firstVersion", ""); } set { SetString("firstVersion", value); } }
	public static string CurrentVersion { get { return GetString("currentVersion", ""); } set { SetString("currentVersion", value); } }
	public static bool HasCompletedIntroduction { get { return GetBool("hasCompletedIntroduction"); } set { SetBool("hasCompletedIntroduction", value); } }

	// Purchases and consent

	public static int Total { get { return GetInt("total", 0); } set { SetInt("total", value); } }
	public static bool BoughtCheats { get { return GetBool("boughtCheats"); } set { SetBool("boughtCheats", value); } }
	public static bool StarterPackBought { get { return GetBool("starterPackBought"); } set { SetBool("starterPackBought", value); } }
	public static bool CoinDoubler { get { return GetBool("coinDoubler"); } set { SetBool("coinDoubler", value); } }
	public static bool HasMadeAnyPurchase { get { return GetBool("hasMadeAnyPurchase"); } set { SetBool("hasMadeAnyPurchase", value); } }
	public static bool AskedForGDPRConsent { get { return GetBool("askedForGDPRConsent"); } set { SetBool("askedForGDPRConsent", value); } }
	public static bool GDPRConsent { get { return GetBool("gdprConsent"); } set { SetBool("gdprConsent", value); } }
	public static bool GameServicesAuthFailed { get { return GetBool("gameServicesAuthFailed"); } set { SetBool("gameServicesAuthFailed", value); } }
	public static bool CloudServicesAuthFailed { get { return GetBool("cloudServicesAuthFailed"); } set { SetBool("cloudServicesAuthFailed", value); } }
	public static bool HasReplayPermission { get { return GetBool("hasReplayPermission"); } set { SetBool("hasReplayPermission", value); } }

	// Progress

	public static int CoinAmount { get { return GetInt("coinAmount", Coins.COIN_START_AMOUNT); } set { SetInt("coinAmount", value); } }
	public static int LeftOverPoints { get { return GetInt("leftOverPoints", 0); } set { SetInt("leftOverPoints", value); } }
	/// <summary>
	/// float.MaxValue until set, so it is larger than any time actually stored.
	/// </summary>
	public static float CollectAllClocksTime { get { return GetFloat("collectAllClocksTime", float.MaxValue); } set { SetFloat("collectAllClocksTime", value); } }
	/// <summary>
	/// PlayerPrefs has no long type, so the value is kept as a string; a stored string that is not
	/// a whole number makes long.Parse throw.
	/// </summary>
	public static long LastFreeCoinInShopTime { get { return long.Parse(GetString("lastFreeCoinInShopTime", "0")); } set { SetString("lastFreeCoinInShopTime", value.ToString()); } }
	public static int SessionsQuit { get { return GetInt("sessionsQuit", 0); } set { SetInt("sessionsQuit", value); } }
	public static int SessionsSinceLastMessage { get { return GetInt("sessionsSinceLastMessage", 0); } set { SetInt("sessionsSinceLastMessage", value); } }
	public static bool HasSeenCheats { get { return GetBool("hasSeenCheats"); } set { SetBool("hasSeenCheats", value); } }
	public static bool HasSeenCheatStorePopup { get { return GetBool("hasSeenCheatStorePopup"); } set { SetBool("hasSeenCheatStorePopup", value); } }
	public static bool HasSeenCheatHighscorePopup { get { return GetBool("hasSeenCheatHighscorePopup"); } set { SetBool("hasSeenCheatHighscorePopup", value); } }
	public static bool Cars_ConvertedToIndentifierSaving { get { return GetBool("carsConvertedToIdentifierSaving"); } set { SetBool("carsConvertedToIdentifierSaving", value); } }
	public static bool Cars_ConvertedToStatusSaving { get { return GetBool("carsConvertedToStatusSaving"); } set { SetBool("carsConvertedToStatusSaving", value); } }
	public static bool Customizations_ConvertedToIndentifierSaving { get { return GetBool("customizationsConvertedToIdentifierSaving"); } set { SetBool("customizationsConvertedToIdentifierSaving", value); } }

	public static bool HasSeenMessage(string id)
	{
		// One flag per message id, so each message is marked seen separately.
		return GetBool("seenMessage_" + id);
	}

	public static void SetMessageSeen(string id)
	{
		SetBool("seenMessage_" + id, true);
	}

	public static bool LevelUnlocked(LevelName level)
	{
		// Keys hold the enum name, e.g. levelUnlocked_StuntArena, so renaming a LevelName member
		// loses its saved unlock.
		return GetBool("levelUnlocked_" + level);
	}

	public static void UnlockLevel(LevelName level)
	{
		SetBool("levelUnlocked_" + level, true);
	}

	public static bool HasSeenLevel(LevelName level)
	{
		return GetBool("levelSeen_" + level);
	}

	public static void SetLevelSeen(LevelName level)
	{
		SetBool("levelSeen_" + level, true);
	}

	public static int GetCareerStatScore(CareerStats stat)
	{
		// The key uses the stat's enum name; 0 when never set.
		return GetInt("careerStat_" + stat, 0);
	}

	public static void SetCareerStatScore(CareerStats stat, int score)
	{
		SetInt("careerStat_" + stat, score);
	}

	// Cars

	public static CarStatus GetCarStatus(string carId)
	{
		// Saved as the enum's number, Locked when the car has no entry; reordering CarStatus
		// changes what saved numbers mean.
		return (CarStatus)GetInt("carStatus_" + carId, (int)CarStatus.Locked);
	}

	public static void SetCarStatus(string carId, CarStatus status)
	{
		SetInt("carStatus_" + carId, (int)status);
	}

	/// <summary>One upgrade entry for every upgrade type, saved as the entries' strings joined by ';'.</summary>
	public static CarUpgradeData[] GetCarUpgrades(string carId)
	{
		// A missing key gives an empty string, which the split turns into no items, so every type
		// gets a default entry.
		string saved = GetString("carUpgrades_" + carId, "");
		string[] items = saved.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		// The result has one entry per CarUpgradeType in enum order, however many items are saved.
		var types = (CarUpgradeType[])Enum.GetValues(typeof(CarUpgradeType));
		var upgrades = new CarUpgradeData[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			upgrades[i] = new CarUpgradeData(types[i]);
			// Every saved item is parsed again for each type and the last item of a matching type
			// wins; e.g. with two types and one saved item of the second, the result is a default
			// first entry and the saved second.
			foreach (string item in items)
			{
				var data = new CarUpgradeData(item);
				if (data.Type == types[i])
				{
					upgrades[i] = data;
				}
			}
		}
		return upgrades;
	}

	public static void SetCarUpgrades(string carId, CarUpgradeData[] upgrades)
	{
		// Reading back relies on CarUpgradeData's string constructor parsing what its ToString
		// writes, and on that text holding no ';'.
		SetString("carUpgrades_" + carId, string.Join(";", Array.ConvertAll(upgrades, u => u.ToString())));
	}

	public static bool IsCustomizationWon(CustomizationCategory category, CarCustomizationDataObject customization)
	{
		// The category name and id are joined with no separator; both SetCustomizationWon
		// overloads build the same key.
		return GetBool("customizationWon_" + category + customization.Id);
	}

	public static void SetCustomizationWon(CustomizationCategory category, CarCustomizationDataObject customization, bool won)
	{
		SetCustomizationWon(category, customization.Id, won);
	}

	public static void SetCustomizationWon(CustomizationCategory category, string id, bool won)
	{
		SetBool("customizationWon_" + category + id, won);
	}

	// Modes and levels

	public static ModeName SelectedMode { get { return (ModeName)GetInt("selectedMode", 0); } set { SetInt("selectedMode", (int)value); } }
	/// <summary>
	/// Defaults to StuntArena when no level was chosen; stored by number like SelectedMode, whose
	/// default 0 is Timed.
	/// </summary>
	public static LevelName SelectedLevel { get { return (LevelName)GetInt("selectedLevel", (int)LevelName.StuntArena); } set { SetInt("selectedLevel", (int)value); } }
	/// <summary>
	/// Two when never set; MenuState removes players only while the count is above two.
	/// </summary>
	public static int PlayerCount { get { return GetInt("playerCount", 2); } set { SetInt("playerCount", value); } }
	/// <summary>
	/// Default 0 is ScoreAttack, the first MultiplayerModeName.
	/// </summary>
	public static MultiplayerModeName MultiplayerSelectedMode { get { return (MultiplayerModeName)GetInt("multiplayerSelectedMode", 0); } set { SetInt("multiplayerSelectedMode", (int)value); } }
	public static int MultiplayerTimeLimit { get { return GetInt("multiplayerTimeLimit", 3); } set { SetInt("multiplayerTimeLimit", value); } }
	public static int MultiplayerVirusTimeLimit { get { return GetInt("multiplayerVirusTimeLimit", 2); } set { SetInt("multiplayerVirusTimeLimit", value); } }
	public static int MultiplayerCrownTime { get { return GetInt("multiplayerCrownTime", 60); } set { SetInt("multiplayerCrownTime", value); } }
	public static int MultiplayerCheckpoints { get { return GetInt("multiplayerCheckpoints", 5); } set { SetInt("multiplayerCheckpoints", value); } }
	public static bool MultiplayerUpgrades { get { return GetBool("multiplayerUpgrades"); } set { SetBool("multiplayerUpgrades", value); } }
	/// <summary>
	/// These two default to true, unlike MultiplayerUpgrades, which is off when never set.
	/// </summary>
	public static bool MultiplayerBoost { get { return GetBool("multiplayerBoost", true); } set { SetBool("multiplayerBoost", value); } }
	public static bool MultiplayerShowMarkers { get { return GetBool("multiplayerShowMarkers", true); } set { SetBool("multiplayerShowMarkers", value); } }

	// Settings

	public static int EffectsSetting { get { return GetInt("effectsSetting", -1); } set { SetInt("effectsSetting", value); } }
	public static int QualitySetting { get { return GetInt("qualitySetting", -1); } set { SetInt("qualitySetting", value); } }
	/// <summary>
	/// VibrationEnabled and ShowControls default to true; the other bool settings here default to
	/// false.
	/// </summary>
	public static bool VibrationEnabled { get { return GetBool("vibrationEnabled", true); } set { SetBool("vibrationEnabled", value); } }
	public static bool UseReplayRecording { get { return GetBool("useReplayRecording"); } set { SetBool("useReplayRecording", value); } }
	public static bool MuteMusic { get { return GetBool("muteMusic"); } set { SetBool("muteMusic", value); } }
	public static bool MuteSFX { get { return GetBool("muteSFX"); } set { SetBool("muteSFX", value); } }
	public static float VolumeMusic { get { return GetFloat("volumeMusic", 1f); } set { SetFloat("volumeMusic", value); } }
	public static float VolumeSFX { get { return GetFloat("volumeSFX", 1f); } set { SetFloat("volumeSFX", value); } }
	public static bool HorizontalRemote { get { return GetBool("horizontalRemote"); } set { SetBool("horizontalRemote", value); } }
	public static bool ShowControls { get { return GetBool("showControls", true); } set { SetBool("showControls", value); } }
	public static ControlSchemeName SelectedControlScheme { get { return (ControlSchemeName)GetInt("selectedControlScheme", 0); } set { SetInt("selectedControlScheme", (int)value); } }
	public static int TiltSensitivity { get { return GetInt("tiltSensitivity", 1); } set { SetInt("tiltSensitivity", value); } }
	/// <summary>
	/// Holds a language name; Localization uses the first language when the saved name matches
	/// none.
	/// </summary>
	public static string Language { get { return GetString("language", ""); } set { SetString("language", value); } }
}
