/// <summary>
/// The cheats that codes in Cheat switch on (or grant once).
/// </summary>
public enum CheatType
{
	ShowCheatMenu,
	UnlockRainbowWheels,
	UnlockHoverboard,
	UnlockAllWheels,
	UnlockAllSpoilers,
	UnlockAllStickers,
	UnlockAllNormalCars,
	UnlockAllSecretCars,
	UnlockBowlArena,
	UnlockCityArena,
	UpgradeCarMax,
	GetCoins,
	Night,
	Xmas,
	Bouncy,
	WeirdFont,
	UnlimitedBoost,
	CinematicCamera,
	NoDamage,
	Pixelize,
	MoonGravity,
	ResetCheats,
}
