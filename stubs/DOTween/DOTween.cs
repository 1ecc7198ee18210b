// Stand-in for DOTween's entry point: the tween list, DOTween.To/Init/Kill and the hidden object that updates tweens.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LogBehaviour
	{
		Default,
		Verbose,
		ErrorsOnly
	}

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public interface IDOTweenInit
	{
		IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
	}

	public static class DOTween
	{
		private static readonly List<Tween> tweens = new List<Tween>();
		private static DOTweenComponent runner;

		/// <summary>Creates the updater; recycling, safe mode and logging have nothing to change here.</summary>
		public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			return EnsureRunner();
		}

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return TweenFactory.FloatTween(null, getter, setter, endValue, duration, false);
		}

		/// <summary>Kills every tween whose target or id is the given object; returns how many.</summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			if (targetOrId == null)
			{
				return 0;
			}
			int count = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)))
				{
					t.KillTween(complete);
					count++;
				}
			}
			return count;
		}

		internal static int KillTarget(object target, bool complete)
		{
			int count = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.active && ReferenceEquals(t.target, target))
				{
					t.KillTween(complete);
					count++;
				}
			}
			return count;
		}

		internal static void Add(Tween tween)
		{
			EnsureRunner();
			tweens.Add(tween);
		}

		/// <summary>Advances every playing tween by this frame's time; drops killed ones and those whose target is destroyed.</summary>
		internal static void Update()
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (!t.active)
				{
					continue;
				}
				if (t.target is Object o && o == null)
				{
					t.active = false;
					continue;
				}
				if (t.isPlaying)
				{
					try
					{
						t.Advance(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
					}
					catch
					{
						// A callback or setter that throws kills its tween, so it is not repeated each frame.
						t.active = false;
						throw;
					}
				}
			}
			tweens.RemoveAll(t => !t.active);
		}

		private static DOTweenComponent EnsureRunner()
		{
			if (runner == null)
			{
				// A destroyed runner means a reset world: tweens of the old one go with it.
				tweens.Clear();
				string scene = PlayerLoop.LoadingScene;
				int building = PlayerLoop.BuildingAssets;
				PlayerLoop.LoadingScene = null;
				PlayerLoop.BuildingAssets = 0;
				try
				{
					runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
				}
				finally
				{
					PlayerLoop.LoadingScene = scene;
					PlayerLoop.BuildingAssets = building;
				}
			}
			return runner;
		}
	}

	/// <summary>The hidden behaviour that updates the tweens each frame.</summary>
	public class DOTweenComponent : MonoBehaviour, IDOTweenInit
	{
		public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity)
		{
			return this;
		}

		private void Update()
		{
			DOTween.Update();
		}
	}
}
