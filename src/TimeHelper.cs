using System;

public static class TimeHelper
{
	/// <summary>Seconds since a moment stored as Unix seconds.</summary>
	public static long SecondsElapsed(long unixSeconds)
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds() - unixSeconds;
	}

	/// <summary>A duration as minutes, seconds and hundredths, e.g. 2:05.37.</summary>
	public static string FormatDetailed(float seconds)
	{
		TimeSpan time = TimeSpan.FromSeconds(seconds);
		return string.Format("{0}:{1:00}.{2:00}", (int)time.TotalMinutes, time.Seconds, time.Milliseconds / 10);
	}
}
