/*
 * Holds one displayed score: a best value and a session value, both kept only in memory, plus
 * optional rank data and a format that turns either one into text. The typed subclasses add the
 * enum that entries are looked up by. The career variant can show its value against a maximum.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ScoreData
{
	public enum Format 
	{
		INT,
		TIME,
		SECONDS,
		TWODECIMALS,
	};

	public Format FormatType;

	public string LocalisationKey;

	public bool Visible = true;

	[NonSerialized]
	float currentSessionScore = 0f;
	public float SessionScore 
	{
		get { return currentSessionScore; }
	}

	[NonSerialized]
	protected float score = 0f;
	public float Score 
	{
		get { return score; }
	}

	public string PlayerName { get; private set; }
	public uint Rank { get; private set; }
	public bool PlayerOwned { get; private set; }

	public void SetRankData(string playerName, uint rank, bool playerOwned)
	{
		PlayerName = playerName;
		Rank = rank;
		PlayerOwned = playerOwned;
	}

	public void AddScore(float score)
	{
		this.score += score;
	}

	public void SetScore(float score)
	{
		this.score = score;
	}

	public void AddSessionScore(float score)
	{
		currentSessionScore += score;
	}

	/// <summary>
	/// With the default, only a larger value is kept, so reports of 5 and then 3 leave 5; passing
	/// false overwrites, which is how scores are reset to 0.
	/// </summary>
	public void SetSessionScore(float sessionScore, bool onlyIfHigher = true)
	{
		if(onlyIfHigher == true)
		{
			if(sessionScore > currentSessionScore)
			{
				currentSessionScore = sessionScore;
			}
		}
		else
		{
			currentSessionScore = sessionScore;
		}
	}

	public bool NewHighscore
	{
		get { return currentSessionScore > score; }
	}

	public string GetScoreAtPercentage(float value)
	{
		// The fraction is clamped to 0–1: with a session score of 1000, 0.5 gives the text for 500
		// and 2 gives the text for 1000.
		return FormatScore(currentSessionScore * Mathf.Clamp(value, 0f, 1f));
	}

	public string CurrentSessionToString()
	{
		return FormatScore(currentSessionScore);
	}

	public virtual string ScoreToString()
	{
		return FormatScore(score);
	}

	public string FormatScore(float score)
	{
		switch(FormatType)
		{
			case Format.INT:
			{
				return NumberFormat.ScoreToString(score);
			}
			case Format.TIME:
			{
				// Minutes then seconds, so 125 gives 02:05.
				return string.Format("{0:00}:{1:00}", (int)(score/60f), (int)(Math.Abs(score)%60f));
			}
			case Format.SECONDS:
			{
				return string.Format("{0:00.000}", score);
			}
			case Format.TWODECIMALS:
			{
				return string.Format("{0:00.00}", score);
			}
		}
		return null;
	}
}

// Generic level score object class
[System.Serializable]
public class LevelScoreData : ScoreData
{
	public LevelLeaderboard myType;
}

// Generic stat score object class (Height, airtime, spins, flips, combo score)
[System.Serializable]
public class StatScoreData : ScoreData
{
	public StatLeaderboard myType;
}

// Generic career stats score object class
[System.Serializable]
public class CareerStatsData : ScoreData
{
	public CareerStats myType;
	private int maxScore = -1;
	public void SetMaxScore(int score) { maxScore = score; }

	public override string ScoreToString()
	{
		// -1 means no maximum was set; with one, 5 of 12 prints as 05/12.
		if(maxScore != -1)
		{
			return string.Format("{0:00}/{1:00}", score, maxScore);
		}
		return base.ScoreToString();
	}
}
