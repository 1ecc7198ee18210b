/*
 * Tracks the best stats of the current play session, the stored best scores and the career totals,
 * and sends results to online services. Initialize creates the GameServices object and loads local
 * and career scores. It then seeds each leaderboard entry's best score from the local highscore
 * and zeroes its session value. StartSession opens a window in which the Report methods raise the
 * session bests, and CalculateFinalScores closes it after posting the level score and unlocking
 * achievements. SaveScores writes career totals back to PlayerData.
 */
using System;
using UnityEngine;
using VoxelBusters.NativePlugins;
using UnityToolbag;

public class Score : Singleton<Score>
{
	/// <summary>
	/// Stays null until Initialize runs; SetHighscores, LoadScores and SaveScores check for that,
	/// but the other methods assume it exists.
	/// </summary>
	public GameServices GameServices { get; private set; }

	[SerializeField]
	[Reorderable]
	public LevelScoreData[] LevelLeaderboardsData;

	[SerializeField]
	[Reorderable]
	public StatScoreData[] StatsLeaderboardData;

	[SerializeField]
	[Reorderable]
	public CareerStatsData[] CareerStatsData;

	public void Initialize()
	{
		var tmp = VoxelBusters.DesignPatterns.SingletonPattern<NPBinding>.Instance;

		GameServices = new GameServices();

		// Skip authentication if user has already declined access
		if(!PlayerData.GameServicesAuthFailed)
			GameServices.Authenticate();

		// Load local scores
		LoadScores();
		// Runs after LoadScores, which calls GameServices.LoadLocal before any local highscore is
		// read here.
		SetHighscores();
	}

	public void LoadOnlineRank(LevelName level, Action<VoxelBusters.NativePlugins.Score> onScoreLoaded)
	{
		GameServices.LoadOnlineScore(LevelToLeaderboard(level), onScoreLoaded);
	}

	public LevelScoreData GetLevelLeaderboardData(LevelName level)
	{
		// Returns the first array entry whose type matches, so any later duplicate is never
		// reached; a missing entry yields null.
		LevelLeaderboard leaderboardtype = LevelToLeaderboard(level);
		foreach(var data in LevelLeaderboardsData)
		{
			if(leaderboardtype == data.myType)
				return data;
		}

		if(PlatformDependent.Editor)
			Debug.LogWarning("GetLevelScoreData not found for level " + level);
		return null;
	}

	public StatScoreData GetStatLeaderboardData(StatLeaderboard type)
	{
		foreach(var data in StatsLeaderboardData)
		{
			if(type == data.myType)
				return data;
		}
		if(PlatformDependent.Editor)
			Debug.LogWarning("GetStatScoreData not found for type=" + type);
		return null;
	}

	public CareerStatsData GetCareerStatsData(CareerStats type)
	{
		foreach(var data in CareerStatsData)
		{
			if(type == data.myType)
				return data;
		}
		if(PlatformDependent.Editor)
			Debug.LogWarning("GetStatScoreData not found for type=" + type);
		return null;
	}

	/// <summary>
	/// While false, jump, flip, spin and combo reports are dropped, so nothing counts before
	/// StartSession or after CalculateFinalScores.
	/// </summary>
	bool inSession;

	public void StartSession() 
	{
		inSession = true;
	}

	public void StopSession()
	{
		inSession = false;
	}

	public void SetHighscores()
	{
		if(GameServices == null)
			return;

		// Passing false forces each session value back to 0 even if it was higher; the best score
		// is then replaced by the local highscore for that type.
		for (int i = 0; i < StatsLeaderboardData.Length; i++)
		{
			StatsLeaderboardData[i].SetSessionScore(0f, false);
			StatsLeaderboardData[i].SetScore(GameServices.GetLocalHighscore(StatsLeaderboardData[i].myType));
		}
		for (int i = 0; i < LevelLeaderboardsData.Length; i++)
		{
			LevelLeaderboardsData[i].SetSessionScore(0f, false);
			LevelLeaderboardsData[i].SetScore(GameServices.GetLocalHighscore(LevelLeaderboardsData[i].myType));
		}
	}


	/// <summary>
	/// CalculateFinalScores reads TotalScore into FinalScore; both are static, so every instance
	/// shares them.
	/// </summary>
	public static float TotalScore;
	public static float FinalScore;

	public void CalculateFinalScores()
	{
		FinalScore = TotalScore;
		
		// Set level score:
		GetLevelLeaderboardData(PlayerData.SelectedLevel).SetSessionScore(FinalScore);

		if(FinalScore == 0f)
			GameServices.UnlockAchievement(Achievement.EFDAT); 

		// Unlock: 10 mil score
		if(FinalScore >= 10000000f)
			GameServices.UnlockAchievement(Achievement.TenMillion);

		// Any positive SkatePark score wins the evilred car, and the availability check skips the
		// call once it is owned.
		if(PlayerData.SelectedLevel == LevelName.SkatePark && 
		   FinalScore > 0f && 
		   Singleton<Car>.Instance.IsCarAvailable("evilred") == false)
		{
			Singleton<Car>.Instance.WinCarById("evilred");
		}

		GameServices.PostToLevelLeaderboard(FinalScore, LevelToLeaderboard(PlayerData.SelectedLevel));


		// Only post individual stat scores on iOS and tvOS
		if(PlatformDependent.iOS || PlatformDependent.tvOS)
		{
			foreach(StatScoreData statData in StatsLeaderboardData)
			{
				GameServices.PostToStatLeaderboard(statData.SessionScore, statData.myType);
			}
		}

		StopSession();
	}

	public void ReportJumpHeightAndDuration(float height, float seconds)
	{
		if(inSession == false)
			return;

		// One call is one jump, so a single jump of eight seconds or more unlocks this.
		if(seconds >= 8f)
			GameServices.UnlockAchievement(Achievement.ToInifity);

		// Each stat keeps the session maximum: jumps of 3.2 s and then 2.5 s leave Airtime at 3.2.
		// TotalJumps instead adds to the career total that SaveScores persists.
		GetStatLeaderboardData(StatLeaderboard.Airtime).SetSessionScore(seconds);
		GetStatLeaderboardData(StatLeaderboard.Height).SetSessionScore(height);

		GetCareerStatsData(CareerStats.TotalJumps).AddScore(1f); 
	}

	public void ReportComboFlipsAndSpins(int flips, int spins)
	{
		if(inSession == false)
			return;

		GetStatLeaderboardData(StatLeaderboard.Flips).SetSessionScore(flips);
		GetStatLeaderboardData(StatLeaderboard.Spins).SetSessionScore(spins);
	}

	public void ReportComboEnded(float score)
	{
		if(inSession == false)
			return;

		GetStatLeaderboardData(StatLeaderboard.Combo).SetSessionScore(score);
	}


	public void LoadScores()
	{
		if(GameServices != null)
			GameServices.LoadLocal();

		// The cars-unlocked count comes from the Car singleton, and its max score makes it print
		// as unlocked/total; every other type is read from PlayerData.
		foreach(CareerStatsData careerData in CareerStatsData)
		{
			// Handle special stats:
			switch(careerData.myType)
			{
				case CareerStats.TotalCarsUnlocked:
				{
					careerData.SetScore(Singleton<Car>.Instance.UnlockedCarCount);
					careerData.SetMaxScore(Singleton<Car>.Instance.TotalCarCount);
					continue;
				}
			}

			// All other stats are stored as Career Stats:
			careerData.SetScore(PlayerData.GetCareerStatScore(careerData.myType));
		}
	}

	public void SaveScores()
	{
		if(GameServices != null)
			GameServices.SaveLocal();

		// Totals are truncated to int on save, so fractional parts are dropped; cars unlocked is
		// skipped because LoadScores recomputes it.
		foreach(CareerStatsData careerData in CareerStatsData)
		{
			// Handle special stats:
			switch(careerData.myType)
			{
				case CareerStats.TotalCarsUnlocked:
				{
					continue;
				}
			}

			// All other stats are stored as Career Stats:
			PlayerData.SetCareerStatScore(careerData.myType, (int)careerData.Score);
		}
	}


	// Multiplayer high scores
	public void SetMultiplayerHighscore(LevelName level, float highscore)
	{
		// Saves only a strictly higher value; a missing key reads as 0, so any positive first
		// score is kept.
		float currentScore = GetMultiplayerHighscore(level);
		if(highscore > currentScore)
		{
			PlayerData.SetFloat(FormatMultiplayerHighscoreKey(level), highscore);
		}
	}

	public float GetMultiplayerHighscore(LevelName level)
	{
		return PlayerData.GetFloat(FormatMultiplayerHighscoreKey(level), 0f);
	}

	string FormatMultiplayerHighscoreKey(LevelName level)
	{
		// The key is the prefix followed by the level enum's name, giving one saved float per
		// level.
		return PlayerData.Keys.MULTIPLAYER_SCORE_PREFIX + level;
	}


	#region Utility Methods

	public static LevelLeaderboard LevelToLeaderboard(LevelName level)
	{
		// Unlisted levels map to LevelLeaderboard.None, which GetLevelLeaderboardData finds only
		// if an entry of that type is configured.
		switch(level)
		{
			case LevelName.StuntArena:
				return LevelLeaderboard.Score;
			case LevelName.SkatePark:
				return LevelLeaderboard.ScoreSkatePark;
			case LevelName.TestZone:
				return LevelLeaderboard.ScoreTestZone;
			case LevelName.City:
				return LevelLeaderboard.ScoreCity;
            case LevelName.Techtropolis:
                return LevelLeaderboard.ScoreTechtropolis;
        }

		return LevelLeaderboard.None;
	}

	public static LevelName LeaderboardToLevel(LevelLeaderboard leaderboard)
	{
		switch(leaderboard)
		{
			case LevelLeaderboard.Score:
				return LevelName.StuntArena;
			case LevelLeaderboard.ScoreSkatePark:
				return LevelName.SkatePark;
			case LevelLeaderboard.ScoreTestZone:
				return LevelName.TestZone;
			case LevelLeaderboard.ScoreCity:
				return LevelName.City;
			case LevelLeaderboard.ScoreTechtropolis:
				return LevelName.Techtropolis;
		}

		Debug.LogWarning("Score - Can't find LevelName for LevelLeaderboard: " + leaderboard);
		return LevelName.None;
	}

	public static Achievement LevelToAchievement(LevelName level)
	{
		// TestZone has no case here, so it returns Achievement.None like any other unmapped level.
		switch(level)
		{
			case LevelName.StuntArena:
				return Achievement.ChallengeComplete_StuntArena;
			case LevelName.SkatePark:
				return Achievement.ChallengeComplete_Bowl;
			case LevelName.City:
				return Achievement.ChallengeComplete_City;
            case LevelName.Techtropolis:
                return Achievement.ChallengeComplete_Techtropolis;
        }
		return Achievement.None;
	}

	#endregion
}
