// Stand-in for DOTween's ease types and the easing curves they name.
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		InSine,
		OutSine,
		InOutSine,
		InQuad,
		OutQuad,
		OutCubic,
		InOutCubic,
		OutQuart,
		InCirc,
		OutCirc,
		OutElastic,
		OutBack,
		OutBounce
	}

	/// <summary>The easing curves: progress t in 0..1 to eased progress (0 at t = 0, 1 at t = 1).</summary>
	internal static class EaseManager
	{
		public const float DefaultOvershoot = 1.70158f;

		/// <summary>The overshoot (Back) or amplitude (Elastic) used when SetEase names none.</summary>
		public static float DefaultOvershootOrAmplitude(Ease ease)
		{
			return ease == Ease.OutElastic ? 1f : DefaultOvershoot;
		}

		public static float Evaluate(Ease ease, float t, float overshootOrAmplitude, float period)
		{
			switch (ease)
			{
				case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
				case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
				case Ease.InOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
				case Ease.OutCubic: return 1f - Power(1f - t, 3);
				case Ease.InOutCubic: return t < 0.5f ? Power(t * 2f, 3) / 2f : 1f - Power(2f - t * 2f, 3) / 2f;
				case Ease.OutQuart: return 1f - Power(1f - t, 4);
				case Ease.InCirc: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
				case Ease.OutCirc: return Mathf.Sqrt(Mathf.Max(0f, 1f - (1f - t) * (1f - t)));
				case Ease.OutElastic: return OutElastic(t, overshootOrAmplitude, period);
				case Ease.OutBack: return 1f + Power(t - 1f, 2) * ((overshootOrAmplitude + 1f) * (t - 1f) + overshootOrAmplitude);
				case Ease.OutBounce: return OutBounce(t);
				default: return t;
			}
		}

		private static float Power(float t, int n)
		{
			float r = 1f;
			for (int i = 0; i < n; i++)
			{
				r *= t;
			}
			return r;
		}

		/// <summary>A decaying sine around the end: amplitude scales the swing (at least 1), period is the wave length in progress units.</summary>
		private static float OutElastic(float t, float amplitude, float period)
		{
			if (t <= 0f || t >= 1f)
			{
				return t <= 0f ? 0f : 1f;
			}
			float p = period > 0f ? period : 0.3f;
			float a = Mathf.Max(1f, amplitude);
			float phase = p / (2f * Mathf.PI) * Mathf.Asin(1f / a);
			return a * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - phase) * 2f * Mathf.PI / p) + 1f;
		}

		private static float OutBounce(float t)
		{
			const float k = 7.5625f;
			if (t < 1f / 2.75f)
			{
				return k * t * t;
			}
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return k * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return k * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return k * t * t + 0.984375f;
		}
	}
}
