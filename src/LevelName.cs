/// <summary>
/// Level and scene names; None means nothing loaded, Random a random pick.
/// </summary>
public enum LevelName
{
	None,
	SkatePark,
	City,
	Techtropolis,
	StuntArena,
	TestZone,
	Random
}
