// Stand-in for DOTween's shortcut tweens on UI graphics, texts and canvas groups.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensionsUI
	{
		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
		{
			return TweenFactory.ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
		}

		public static TweenerCore<float, float, FloatOptions> DOFade(this Graphic target, float endValue, float duration)
		{
			return TweenFactory.FloatTween(target, () => target.color.a, a =>
			{
				Color c = target.color;
				c.a = a;
				target.color = c;
			}, endValue, duration, false);
		}

		public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return TweenFactory.FloatTween(target, () => target.alpha, a => target.alpha = a, endValue, duration, false);
		}

		/// <summary>Writes the end text in progressively; the rest shows the old text or, with a scramble mode, changing characters.</summary>
		public static TweenerCore<string, string, StringOptions> DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
		{
			return TweenFactory.TextTween(target, () => target.text, s => target.text = s, endValue, duration, scrambleMode, scrambleChars);
		}
	}
}
