/*
 * Checks typed codes against a fixed table of cheats and reports the result through callbacks
 * supplied by the caller, without applying any effect itself. Toggle cheats are kept in a shared
 * static list, which IsActive and AnyCheatActive read and ResetAll clears. One-shot cheats are
 * reported but never recorded. A code derived from the current UTC date and half of the day sets
 * PlayerData.BoughtCheats; on free-to-play builds without that flag, every table code is rejected.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Pairs a cheat with its entry code; OneShot entries are reported on each entry and never added to
/// the active list.
/// </summary>
public class CheatData
{
	public CheatType Type;

	public string Code;

	public bool OneShot;

	public CheatData(CheatType cheat, string code, bool oneShot)
	{
		Type = cheat;
		Code = code;
		OneShot = oneShot;
	}
}
public class Cheat
{
	private static CheatData[] codes = new CheatData[22]
	{
		new CheatData(CheatType.ShowCheatMenu, "1337", oneShot: false),
		new CheatData(CheatType.UnlockRainbowWheels, "1705", oneShot: true),
		new CheatData(CheatType.UnlockHoverboard, "102115", oneShot: true),
		new CheatData(CheatType.UnlockAllWheels, "062201", oneShot: true),
		new CheatData(CheatType.UnlockAllSpoilers, "052096", oneShot: true),
		new CheatData(CheatType.UnlockAllStickers, "1839", oneShot: true),
		new CheatData(CheatType.UnlockAllNormalCars, "060603", oneShot: true),
		new CheatData(CheatType.UnlockAllSecretCars, "060406", oneShot: true),
		new CheatData(CheatType.UnlockBowlArena, "011567", oneShot: true),
		new CheatData(CheatType.UnlockCityArena, "630023", oneShot: true),
		new CheatData(CheatType.UpgradeCarMax, "120309", oneShot: true),
		new CheatData(CheatType.GetCoins, "120701", oneShot: true),
		new CheatData(CheatType.Night, "0300", oneShot: false),
		new CheatData(CheatType.Xmas, "1225", oneShot: false),
		new CheatData(CheatType.Bouncy, "1966", oneShot: false),
		new CheatData(CheatType.WeirdFont, "1977", oneShot: false),
		new CheatData(CheatType.UnlimitedBoost, "10024972", oneShot: false),
		new CheatData(CheatType.CinematicCamera, "1929", oneShot: false),
		new CheatData(CheatType.NoDamage, "2000", oneShot: false),
		new CheatData(CheatType.Pixelize, "1990", oneShot: false),
		new CheatData(CheatType.MoonGravity, "1969", oneShot: false),
		new CheatData(CheatType.ResetCheats, "0000", oneShot: false)
	};

	private static List<CheatType> activeCodes = new List<CheatType>();

	public static CheatData[] AllCodes => codes;

	public static void Activate(string code, Action<CheatType> OnValidCodeEntered, Action<CheatType> OnCodeAlreadyActive, Action OnInvalidCode)
	{
		// The time-derived code is checked before the free-to-play gate, so it works even when
		// cheats were never bought. It reports ResetCheats first, then marks cheats as bought and
		// shows the menu.
		if (Gen(code))
		{
			OnValidCodeEntered(CheatType.ResetCheats);
			PlayerData.BoughtCheats = true;
			activeCodes.Add(CheatType.ShowCheatMenu);
			OnValidCodeEntered(CheatType.ShowCheatMenu);
			return;
		}
		if (PlatformDependent.FreeToPlay && !PlayerData.BoughtCheats)
		{
			OnInvalidCode();
			return;
		}
		CheatData[] array = codes;
		// Table codes are all distinct, so the first match decides. A toggle that is already in
		// the list is reported as already active instead of being added again.
		foreach (CheatData cheatData in array)
		{
			if (cheatData.Code == code)
			{
				CheatType type = cheatData.Type;
				if (cheatData.OneShot)
				{
					OnValidCodeEntered(type);
					return;
				}
				if (!activeCodes.Contains(type))
				{
					activeCodes.Add(type);
					OnValidCodeEntered(type);
					return;
				}
				OnCodeAlreadyActive(type);
				return;
			}
		}
		OnInvalidCode();
	}

	public static bool AnyCheatActive()
	{
		return activeCodes.Count > 0;
	}

	public static bool IsActive(CheatType cheat)
	{
		return activeCodes.Contains(cheat);
	}

	public static void ResetAll()
	{
		activeCodes.Clear();
	}

	/// <summary>
	/// Joins three products, each cut to at most two digits, and then appends the half-day digit (1
	/// up to 12:00 UTC, 2 after). Example for 5 March before noon: array=[3,5,9] is paired with
	/// array2=[3,2,5] in reverse order, giving 15, 10 and 27, so the code is "1510271".
	/// </summary>
	private static bool Gen(string code)
	{
		DateTime utcNow = DateTime.UtcNow;
		string text = string.Empty;
		int num = ((utcNow.TimeOfDay.TotalHours <= 12.0) ? 1 : 2);
		int[] array = new int[3]
		{
			utcNow.Month,
			utcNow.Day,
			num * 9
		};
		int[] array2 = new int[3]
		{
			utcNow.Month,
			num * 2,
			utcNow.Day
		};
		for (int i = 0; i < array.Length; i++)
		{
			text += Get(array[i], array2[array2.Length - 1 - i]);
		}
		text += num;
		return text == code;
	}

	/// <summary>
	/// Keeps only the last two digits of a longer product, so 12*31=372 gives "72". Shorter
	/// products are not padded, so 1*2 gives "2".
	/// </summary>
	private static string Get(int i, int m)
	{
		string text = (i * m).ToString();
		if (text.Length > 2)
		{
			return text.Substring(text.Length - 2, 2);
		}
		return text;
	}
}
