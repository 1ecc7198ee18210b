// Stand-in for DOTween's chained tween settings (SetEase, SetLoops, SetDelay, ...) and callbacks (OnStart, OnComplete, ...).
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			return SetEase(t, ease, EaseManager.DefaultOvershootOrAmplitude(ease), 0f);
		}

		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
		{
			return SetEase(t, ease, overshoot, 0f);
		}

		public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
		{
			if (t != null)
			{
				t.easeType = ease;
				t.easeOvershootOrAmplitude = amplitude;
				t.easePeriod = period;
				t.customEase = null;
			}
			return t;
		}

		/// <summary>Loops the tween; -1 loops forever.</summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			return SetLoops(t, loops, LoopType.Restart);
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			// This checks only for null, while DOTween also ignores SetLoops on a killed tween or
			// one that has already started.
			if (t != null)
			{
				t.loops = loops < 0 ? -1 : loops;
				t.loopType = loopType;
			}
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t != null)
			{
				t.delay = delay;
			}
			return t;
		}

		/// <summary>Reads the duration as units per second.</summary>
		public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
		{
			if (t != null)
			{
				t.isSpeedBased = isSpeedBased;
			}
			return t;
		}

		/// <summary>Makes the end value an offset from the start value.</summary>
		public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
		{
			if (t != null)
			{
				t.isRelative = isRelative;
			}
			return t;
		}

		/// <summary>With true the tween runs on unscaled time (ignores Time.timeScale).</summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			if (t != null)
			{
				t.isIndependentUpdate = isIndependentUpdate;
			}
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween
		{
			if (t != null)
			{
				t.id = id;
			}
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			if (t != null)
			{
				t.target = target;
			}
			return t;
		}

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onStart = action;
			}
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onUpdate = action;
			}
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onComplete = action;
			}
			return t;
		}

		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onKill = action;
			}
			return t;
		}
	}
}
