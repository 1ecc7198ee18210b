/// <summary>
/// The per-session stat leaderboards (Score.StatsLeaderboardData entries are looked up by it).
/// </summary>
public enum StatLeaderboard
{
	Airtime,
	Height,
	Flips,
	Spins,
	Combo,
}
