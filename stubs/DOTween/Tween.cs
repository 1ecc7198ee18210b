// Stand-in for DOTween's tween classes: timing, delay, loops, easing, callbacks, kill and complete.
using System;

namespace DG.Tweening
{
	/// <summary>A running tween: counts its delay, then its loops of duration seconds, easing the value it applies.</summary>
	public abstract class Tween
	{
		public object id;
		public object target;

		internal bool active = true;
		internal bool isPlaying = true;
		internal bool isIndependentUpdate;
		internal bool isSpeedBased;
		internal bool isRelative;
		internal float duration;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease easeType = Ease.OutQuad;
		internal float easeOvershootOrAmplitude = EaseManager.DefaultOvershoot;
		internal float easePeriod;
		internal Func<float, float> customEase;
		internal TweenCallback onStart;
		internal TweenCallback onUpdate;
		internal TweenCallback onComplete;
		internal TweenCallback onKill;

		private bool started;
		private float elapsedDelay;
		private float position;

		private int LoopCount => loops == 0 ? 1 : loops;

		/// <summary>Reads the start value (after the delay), resolves relative end values and speed-based durations.</summary>
		internal abstract void Startup();

		/// <summary>Sets the target's value for an eased progress (0 = start, 1 = end; may overshoot).</summary>
		internal abstract void Apply(float easedTime);

		internal void Advance(float deltaTime)
		{
			if (!started)
			{
				elapsedDelay += deltaTime;
				if (elapsedDelay < delay)
				{
					return;
				}
				deltaTime = elapsedDelay - delay;
				Begin(true);
				if (!active)
				{
					return;
				}
			}
			position += deltaTime;
			Goto(true);
		}

		internal void CompleteTween(bool withCallbacks)
		{
			if (!active || loops < 0)
			{
				return;
			}
			if (!started)
			{
				Begin(withCallbacks);
			}
			position = duration * LoopCount;
			Goto(withCallbacks);
		}

		internal void KillTween(bool complete)
		{
			if (!active)
			{
				return;
			}
			if (complete && loops >= 0)
			{
				CompleteTween(true);
				return;
			}
			active = false;
			onKill?.Invoke();
		}

		private void Begin(bool withCallbacks)
		{
			started = true;
			Startup();
			if (withCallbacks)
			{
				onStart?.Invoke();
			}
		}

		private void Goto(bool withCallbacks)
		{
			bool complete = loops >= 0 && position >= duration * LoopCount;
			int loop;
			float t;
			if (complete)
			{
				loop = LoopCount - 1;
				t = 1f;
			}
			else if (duration <= 0f)
			{
				loop = 0;
				t = 1f;
			}
			else
			{
				loop = (int)(position / duration);
				t = position / duration - loop;
			}
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
			{
				t = 1f - t;
			}
			Apply(customEase != null ? customEase(t) : EaseManager.Evaluate(easeType, t, easeOvershootOrAmplitude, easePeriod));
			if (withCallbacks)
			{
				onUpdate?.Invoke();
			}
			if (complete && active)
			{
				if (withCallbacks)
				{
					onComplete?.Invoke();
				}
				KillTween(false);
			}
		}
	}

	public abstract class Tweener : Tween
	{
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>A tween of one value of type T1 read and written through a getter and setter, towards an end value of type T2.</summary>
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		public T2 startValue;
		public T2 endValue;
		public TPlugOptions plugOptions;
		public DOGetter<T1> getter;
		public DOSetter<T1> setter;

		internal Func<T1, T2> toStartValue;
		internal Func<TweenerCore<T1, T2, TPlugOptions>, float, T1> evaluate;
		internal Func<T2, T2, T2> add;
		internal Func<T2, T2, float> distance;

		internal override void Startup()
		{
			startValue = toStartValue(getter());
			if (isRelative && add != null)
			{
				endValue = add(startValue, endValue);
			}
			if (isSpeedBased)
			{
				float length = distance != null ? distance(startValue, endValue) : 1f;
				duration = duration > 0f ? length / duration : 0f;
			}
		}

		internal override void Apply(float easedTime)
		{
			setter(evaluate(this, easedTime));
		}
	}
}
