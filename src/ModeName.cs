/// <summary>
/// Menu game modes, saved by number, so their order must stay fixed.
/// </summary>
public enum ModeName
{
	Timed,
	Freeroam,
	Multiplayer,
	Tutorial
}
