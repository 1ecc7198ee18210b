// Stand-in for the game's analytics service (not rebuilt): events are dropped, nothing is logged or sent.
public static class Analytics
{
	public static void Initialize()
	{
	}

	public static void GameStart()
	{
	}

	public static void TutorialIntroduction(int step, bool completed)
	{
	}

	public static void CompletedChallenge(string challengeHash, int coins)
	{
	}
}
