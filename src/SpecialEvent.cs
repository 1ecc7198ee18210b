using System;

/// <summary>
/// Seasonal events, by the date: Christmas runs through December.
/// </summary>
public static class SpecialEvent
{
	public static Action OnCheckEvent;

	public static bool Christmas { get; private set; } = IsChristmas(DateTime.Now);

	public static void CheckDates()
	{
		Christmas = IsChristmas(DateTime.Now);
		if (OnCheckEvent != null)
		{
			OnCheckEvent();
		}
	}

	/// <summary>Whether the date falls in the Christmas period.</summary>
	public static bool IsChristmas(DateTime date)
	{
		return date.Month == 12;
	}
}
