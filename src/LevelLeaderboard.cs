/// <summary>
/// The score leaderboard of each single-player level; None for levels without one.
/// </summary>
public enum LevelLeaderboard
{
	None,
	Score,
	ScoreSkatePark,
	ScoreTestZone,
	ScoreCity,
	ScoreTechtropolis,
}
