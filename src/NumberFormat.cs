using System.Globalization;

public static class NumberFormat
{
	/// <summary>A score with its thousands grouped, e.g. 12,500.</summary>
	public static string ScoreToString(this int score)
	{
		return score.ToString("#,0", CultureInfo.InvariantCulture);
	}

	public static string ScoreToString(this float score)
	{
		return ScoreToString((int)score);
	}
}
