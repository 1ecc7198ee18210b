using System;

/// <summary>
/// Seasonal events, by the date: Christmas runs through December.
/// </summary>
public static class SpecialEvent
{
	public static Action OnCheckEvent;

	public static bool Christmas { get; private set; } = IsChristmas();

	public static void CheckDates()
	{
		Christmas = IsChristmas();
		if (OnCheckEvent != null)
		{
			OnCheckEvent();
		}
	}

	private static bool IsChristmas()
	{
		return DateTime.Now.Month == 12;
	}
}
