/// <summary>
/// Career totals kept across sessions (Score.CareerStatsData entries are looked up by it).
/// </summary>
public enum CareerStats
{
	TotalCarsUnlocked,
	TotalJumps,
	TotalWrecks,
}
