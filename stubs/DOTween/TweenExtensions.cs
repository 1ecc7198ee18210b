// Stand-in for DOTween's controls on a tween (Kill, Complete, Pause, Play, IsActive, IsPlaying).
namespace DG.Tweening
{
	public static class TweenExtensions
	{
		/// <summary>Kills the tween; with complete it is first sent to its end (firing OnComplete).</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			t?.KillTween(complete);
		}

		/// <summary>Sends the tween to its end and kills it; OnStart and OnComplete fire only withCallbacks. No effect on infinite loops.</summary>
		public static void Complete(this Tween t, bool withCallbacks = false)
		{
			t?.CompleteTween(withCallbacks);
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			if (t != null)
			{
				t.isPlaying = false;
			}
			return t;
		}

		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null)
			{
				t.isPlaying = true;
			}
			return t;
		}

		public static bool IsActive(this Tween t)
		{
			return t != null && t.active;
		}

		public static bool IsPlaying(this Tween t)
		{
			return t != null && t.active && t.isPlaying;
		}
	}
}
