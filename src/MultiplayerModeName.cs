/// <summary>
/// Multiplayer modes, saved by number in PlayerData, so keep their order.
/// </summary>
public enum MultiplayerModeName
{
	ScoreAttack,
	Baja,
	CaptureTheCrown,
	Virus,
	Freeroam,
	Party
}
