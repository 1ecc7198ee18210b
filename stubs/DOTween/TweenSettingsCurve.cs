// Stand-in for DOTween's SetEase with an animation curve.
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsCurveExtensions
	{
		/// <summary>Eases by the curve's value at the tween's progress (0..1).</summary>
		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
		{
			if (t != null && animCurve != null)
			{
				t.customEase = animCurve.Evaluate;
			}
			return t;
		}
	}
}
