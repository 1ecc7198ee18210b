using UnityEngine;

public static class MathHelper
{
	/// <summary>The value rounded to the nearest multiple.</summary>
	public static int Round(int value, int multiple)
	{
		return Mathf.RoundToInt((float)value / multiple) * multiple;
	}

	/// <summary>Interpolates with an ease-out sine curve.</summary>
	public static float Sinerp(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f));
	}
}
