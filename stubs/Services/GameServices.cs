// Stand-in for the platform's sign-in, achievement and leaderboard service (not rebuilt): sign-in fails; bests are kept locally.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's gateway to the platform's player services. The platform is never reached: Authenticate fails,
/// nothing is posted and no online score is loaded. What stays on the device works: each leaderboard's best
/// is kept in PlayerPrefs (LoadLocal / SaveLocal / GetLocalHighscore), and unlocked achievements are logged and
/// remembered for the session.
/// </summary>
public class GameServices
{
	private const string KeyPrefix = "GameServices.Highscore.";

	private readonly Dictionary<string, float> highscores = new Dictionary<string, float>();
	private readonly HashSet<Achievement> unlocked = new HashSet<Achievement>();

	/// <summary>Asks the platform to sign the player in; the stand-in platform is not there, so the player stays signed out.</summary>
	public void Authenticate()
	{
	}

	public void UnlockAchievement(Achievement achievement)
	{
		if (achievement != Achievement.None && unlocked.Add(achievement))
		{
			Debug.Log("Achievement unlocked: " + achievement);
		}
	}

	/// <summary>Nothing is posted online; the score still counts toward the local best.</summary>
	public void PostToLevelLeaderboard(float score, LevelLeaderboard leaderboard)
	{
		Raise(Key(leaderboard), score);
	}

	/// <summary>Nothing is posted online; the score still counts toward the local best.</summary>
	public void PostToStatLeaderboard(float score, StatLeaderboard leaderboard)
	{
		Raise(Key(leaderboard), score);
	}

	/// <summary>No online score can be loaded: the callback gets null at once.</summary>
	public void LoadOnlineScore(LevelLeaderboard leaderboard, Action<VoxelBusters.NativePlugins.Score> onLoaded)
	{
		onLoaded?.Invoke(null);
	}

	public float GetLocalHighscore(LevelLeaderboard leaderboard) => Get(Key(leaderboard));

	public float GetLocalHighscore(StatLeaderboard leaderboard) => Get(Key(leaderboard));

	public void LoadLocal()
	{
		highscores.Clear();
		foreach (LevelLeaderboard leaderboard in Enum.GetValues(typeof(LevelLeaderboard)))
		{
			Load(Key(leaderboard));
		}
		foreach (StatLeaderboard leaderboard in Enum.GetValues(typeof(StatLeaderboard)))
		{
			Load(Key(leaderboard));
		}
	}

	/// <summary>
	/// Raises each local best to the session's score of the game's Score entries, gives those entries the new
	/// best, and writes every best to PlayerPrefs.
	/// </summary>
	public void SaveLocal()
	{
		Score score = Score.Instance;
		if (score != null)
		{
			foreach (LevelScoreData data in score.LevelLeaderboardsData ?? new LevelScoreData[0])
			{
				data.SetScore(Raise(Key(data.myType), Mathf.Max(data.Score, data.SessionScore)));
			}
			foreach (StatScoreData data in score.StatsLeaderboardData ?? new StatScoreData[0])
			{
				data.SetScore(Raise(Key(data.myType), Mathf.Max(data.Score, data.SessionScore)));
			}
		}
		foreach (KeyValuePair<string, float> pair in highscores)
		{
			PlayerPrefs.SetFloat(pair.Key, pair.Value);
		}
		PlayerPrefs.Save();
	}

	private static string Key(LevelLeaderboard leaderboard) => KeyPrefix + "Level." + leaderboard;

	private static string Key(StatLeaderboard leaderboard) => KeyPrefix + "Stat." + leaderboard;

	private void Load(string key)
	{
		highscores[key] = PlayerPrefs.GetFloat(key, 0f);
	}

	private float Get(string key) => highscores.TryGetValue(key, out float value) ? value : 0f;

	private float Raise(string key, float score)
	{
		float best = Mathf.Max(Get(key), score);
		highscores[key] = best;
		return best;
	}
}
