// Stand-in for the EasingFunction helper's quadratic easings.
/// <summary>Easing curves from start to end over value 0..1.</summary>
public static class EasingFunction
{
	public static float EaseInQuad(float start, float end, float value)
	{
		return start + (end - start) * value * value;
	}

	public static float EaseInOutQuad(float start, float end, float value)
	{
		float change = end - start;
		if (value < 0.5f)
		{
			return start + change * 2f * value * value;
		}
		float rest = 1f - value;
		return end - change * 2f * rest * rest;
	}
}
