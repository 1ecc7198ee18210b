// Stand-in for DOTween's shortcut tweens on Transform and RectTransform, and DOKill on any component.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>Kills the tweens whose target is this component; with complete they are first sent to their end.</summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			// DOTween's own DOKill matches tweens whose target or id is the component, while this
			// stub matches only by target reference, so a tween that merely has the component as
			// its id survives here.
			return DOTween.KillTarget(target, complete);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return TweenFactory.Vector3Tween(target, () => target.position, v => target.position = v, endValue, duration, snapping);
		}

		/// <summary>
		/// DOTween's DOMoveY returns a Vector3 tween constrained to the Y axis, while this stub
		/// returns a float tween on the one coordinate and writes it back into position.
		/// </summary>
		public static TweenerCore<float, float, FloatOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return TweenFactory.FloatTween(target, () => target.position.y, y =>
			{
				Vector3 p = target.position;
				p.y = y;
				target.position = p;
			}, endValue, duration, snapping);
		}

		public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return TweenFactory.FloatTween(target, () => target.localPosition.y, y =>
			{
				Vector3 p = target.localPosition;
				p.y = y;
				target.localPosition = p;
			}, endValue, duration, snapping);
		}

		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return TweenFactory.RotationTween(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
		}

		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return TweenFactory.RotationTween(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return TweenFactory.Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return TweenFactory.PunchTween(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
		{
			return TweenFactory.ShakeTween(target, () => target.localScale, v => target.localScale = v, new Vector3(strength, strength, strength), duration, vibrato, randomness, fadeOut, false);
		}

		/// <summary>Shakes the local position, so a child (a camera on its rig) shakes about its place in its parent.</summary>
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			return TweenFactory.ShakeTween(target, () => target.localPosition, v => target.localPosition = v, new Vector3(strength, strength, strength), duration, vibrato, randomness, fadeOut, snapping);
		}

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return TweenFactory.Vector2Tween(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
		}

		/// <summary>
		/// As with DOMoveY, DOTween returns a Vector2 tween constrained to one axis here.
		/// </summary>
		public static TweenerCore<float, float, FloatOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return TweenFactory.FloatTween(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, snapping);
		}

		public static TweenerCore<float, float, FloatOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return TweenFactory.FloatTween(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, snapping);
		}
	}
}
