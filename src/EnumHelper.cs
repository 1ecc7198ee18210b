using System;

public static class EnumHelper
{
	/// <summary>The next value of the enum, wrapping round after the last.</summary>
	public static T Next<T>(this T value) where T : struct, Enum
	{
		return Step(value, 1);
	}

	/// <summary>The previous value of the enum, wrapping round before the first.</summary>
	public static T Previous<T>(this T value) where T : struct, Enum
	{
		return Step(value, -1);
	}

	private static T Step<T>(T value, int step) where T : struct, Enum
	{
		var values = (T[])Enum.GetValues(typeof(T));
		int index = Array.IndexOf(values, value);
		return values[(index + step + values.Length) % values.Length];
	}
}
