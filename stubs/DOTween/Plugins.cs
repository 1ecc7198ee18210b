// Stand-in for DOTween's value plugins: how floats, vectors, colours, rotations, punches, shakes and texts are interpolated.
using System;
using System.Text;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public enum RotateMode
	{
		Fast,
		FastBeyond360,
		WorldAxisAdd,
		LocalAxisAdd
	}

	public enum ScrambleMode
	{
		None,
		All,
		Uppercase,
		Lowercase,
		Numerals,
		Custom
	}

	/// <summary>Builds and registers typed tweens.</summary>
	internal static class TweenFactory
	{
		private const string Uppercase = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		private const string Lowercase = "abcdefghijklmnopqrstuvwxyz";
		private const string Numerals = "0123456789";

		public static TweenerCore<T1, T2, TO> Create<T1, T2, TO>(object target, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
			Func<T1, T2> toStartValue, Func<TweenerCore<T1, T2, TO>, float, T1> evaluate) where TO : struct
		{
			var tween = new TweenerCore<T1, T2, TO>
			{
				target = target,
				getter = getter,
				setter = setter,
				endValue = endValue,
				duration = duration,
				toStartValue = toStartValue,
				evaluate = evaluate
			};
			DOTween.Add(tween);
			return tween;
		}

		public static TweenerCore<float, float, FloatOptions> FloatTween(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, bool snapping)
		{
			var tween = Create<float, float, FloatOptions>(target, getter, setter, endValue, duration, v => v,
				(t, e) => Snap(t.startValue + (t.endValue - t.startValue) * e, t.plugOptions.snapping));
			tween.plugOptions.snapping = snapping;
			tween.add = (a, b) => a + b;
			tween.distance = (a, b) => Mathf.Abs(b - a);
			return tween;
		}

		public static TweenerCore<Vector2, Vector2, VectorOptions> Vector2Tween(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration, bool snapping)
		{
			var tween = Create<Vector2, Vector2, VectorOptions>(target, getter, setter, endValue, duration, v => v, (t, e) =>
			{
				Vector2 v = t.startValue + (t.endValue - t.startValue) * e;
				return t.plugOptions.snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v;
			});
			tween.plugOptions.snapping = snapping;
			tween.add = (a, b) => a + b;
			tween.distance = (a, b) => (b - a).magnitude;
			return tween;
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> Vector3Tween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping)
		{
			var tween = Create<Vector3, Vector3, VectorOptions>(target, getter, setter, endValue, duration, v => v,
				(t, e) => Snap(UnityEngine.Vector3.LerpUnclamped(t.startValue, t.endValue, e), t.plugOptions.snapping));
			tween.plugOptions.snapping = snapping;
			tween.add = (a, b) => a + b;
			tween.distance = (a, b) => (b - a).magnitude;
			return tween;
		}

		public static TweenerCore<Color, Color, ColorOptions> ColorTween(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			var tween = Create<Color, Color, ColorOptions>(target, getter, setter, endValue, duration, v => v, (t, e) =>
			{
				Color a = t.startValue;
				Color b = t.endValue;
				return new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
			});
			tween.add = (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
			return tween;
		}

		/// <summary>Fast: shortest way to the end angles; FastBeyond360: the angles themselves, full turns included; the Add modes turn by the end angles about the world or local axes.</summary>
		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> RotationTween(object target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
		{
			var tween = Create<Quaternion, Vector3, QuaternionOptions>(target, getter, setter, endValue, duration, q => q.eulerAngles, (t, e) =>
			{
				switch (t.plugOptions.rotateMode)
				{
					case RotateMode.FastBeyond360: return Quaternion.Euler(UnityEngine.Vector3.LerpUnclamped(t.startValue, t.endValue, e));
					case RotateMode.WorldAxisAdd: return Quaternion.Euler(t.endValue * e) * Quaternion.Euler(t.startValue);
					case RotateMode.LocalAxisAdd: return Quaternion.Euler(t.startValue) * Quaternion.Euler(t.endValue * e);
					default: return Quaternion.LerpUnclamped(Quaternion.Euler(t.startValue), Quaternion.Euler(t.endValue), e);
				}
			});
			tween.plugOptions.rotateMode = mode;
			if (mode == RotateMode.Fast || mode == RotateMode.FastBeyond360)
			{
				tween.add = (a, b) => a + b;
			}
			tween.distance = (a, b) => mode == RotateMode.Fast ? Quaternion.Angle(Quaternion.Euler(a), Quaternion.Euler(b))
				: mode == RotateMode.FastBeyond360 ? (b - a).magnitude : b.magnitude;
			return tween;
		}

		/// <summary>Swings vibrato half-waves towards the punch and back (the back swings scaled by elasticity), dying out at the start value.</summary>
		public static TweenerCore<Vector3, Vector3, VectorOptions> PunchTween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			int waves = Mathf.Max(1, vibrato);
			return Create<Vector3, Vector3, VectorOptions>(target, getter, setter, punch, duration, v => v, (t, e) =>
			{
				if (e >= 1f)
				{
					return t.startValue;
				}
				float wave = Mathf.Sin(Mathf.PI * waves * e);
				if (wave < 0f)
				{
					wave *= Mathf.Clamp01(elasticity);
				}
				return t.startValue + t.endValue * (wave * (1f - e));
			});
		}

		/// <summary>Oscillates each axis by its strength (phases set apart by randomness degrees), fading out if asked, and ends at the start value.</summary>
		public static TweenerCore<Vector3, Vector3, VectorOptions> ShakeTween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 strength, float duration, int vibrato, float randomness, bool fadeOut, bool snapping)
		{
			int waves = Mathf.Max(1, vibrato);
			float phase = randomness * Mathf.Deg2Rad;
			// DOTween picks random shake directions, while this stub moves each axis along a fixed
			// sine, so the same inputs always give the same offsets.
			var tween = Create<Vector3, Vector3, VectorOptions>(target, getter, setter, strength, duration, v => v, (t, e) =>
			{
				if (e >= 1f)
				{
					return t.startValue;
				}
				float angle = Mathf.PI * waves * e;
				float fade = fadeOut ? 1f - e : 1f;
				Vector3 s = t.endValue;
				var offset = new Vector3(s.x * Mathf.Sin(angle), s.y * Mathf.Sin(angle + phase), s.z * Mathf.Sin(angle + 2f * phase));
				return Snap(t.startValue + offset * fade, t.plugOptions.snapping);
			});
			tween.plugOptions.snapping = snapping;
			return tween;
		}

		/// <summary>Reveals the end text from its start; the part not yet revealed shows the old text, or scramble characters.</summary>
		public static TweenerCore<string, string, StringOptions> TextTween(object target, DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration, ScrambleMode scrambleMode, string scrambleChars)
		{
			var tween = Create<string, string, StringOptions>(target, getter, setter, endValue ?? "", duration, v => v ?? "", (t, e) =>
			{
				string end = t.endValue;
				int shown = Mathf.Clamp(Mathf.RoundToInt(e * end.Length), 0, end.Length);
				var text = new StringBuilder(end, 0, shown, end.Length);
				string chars = ScrambleChars(t.plugOptions.scrambleMode, t.plugOptions.scrambleChars);
				if (chars == null)
				{
					int oldEnd = Mathf.Min(t.startValue.Length, end.Length);
					if (oldEnd > shown)
					{
						text.Append(t.startValue, shown, oldEnd - shown);
					}
				}
				else
				{
					// Scramble characters follow from index and progress rather than chance as in
					// DOTween: at half way, index 3 takes chars[(21 + 50) % chars.Length].
					int step = (int)(e * 100f);
					for (int i = shown; i < end.Length; i++)
					{
						text.Append(chars[(i * 7 + step) % chars.Length]);
					}
				}
				return text.ToString();
			});
			tween.plugOptions.scrambleMode = scrambleMode;
			tween.plugOptions.scrambleChars = scrambleChars;
			return tween;
		}

		private static string ScrambleChars(ScrambleMode mode, string custom)
		{
			switch (mode)
			{
				case ScrambleMode.All: return Uppercase + Lowercase + Numerals;
				case ScrambleMode.Uppercase: return Uppercase;
				case ScrambleMode.Lowercase: return Lowercase;
				case ScrambleMode.Numerals: return Numerals;
				case ScrambleMode.Custom: return string.IsNullOrEmpty(custom) ? Uppercase + Lowercase + Numerals : custom;
				default: return null;
			}
		}

		private static float Snap(float v, bool snapping)
		{
			return snapping ? Mathf.Round(v) : v;
		}

		private static Vector3 Snap(Vector3 v, bool snapping)
		{
			return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
		}
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions
	{
		public bool snapping;
	}

	/// <summary>
	/// This holds only snapping, while DOTween's VectorOptions also carry an axis constraint.
	/// </summary>
	public struct VectorOptions
	{
		public bool snapping;
	}

	/// <summary>
	/// This is empty, while DOTween's ColorOptions hold an alpha-only flag.
	/// </summary>
	public struct ColorOptions
	{
	}

	public struct QuaternionOptions
	{
		public RotateMode rotateMode;
	}

	/// <summary>
	/// There is no rich-text flag here, unlike DOTween's StringOptions, so DOText's richTextEnabled
	/// argument goes unused.
	/// </summary>
	public struct StringOptions
	{
		public ScrambleMode scrambleMode;
		public string scrambleChars;
	}
}
