// Stand-in for the engine's Graphic and MaskableGraphic: the colour and alpha of a UI element (nothing is drawn).
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField]
		private Color m_Color = Color.white;
		[SerializeField]
		private bool m_RaycastTarget = true;

		[System.NonSerialized]
		private Coroutine alphaFade;

		public virtual Color color
		{
			get => m_Color;
			set => m_Color = value;
		}

		public virtual bool raycastTarget
		{
			get => m_RaycastTarget;
			set => m_RaycastTarget = value;
		}

		public RectTransform rectTransform => transform as RectTransform;

		public Canvas canvas => GetComponentInParent<Canvas>();

		/// <summary>Holds the alpha that CrossFadeAlpha changes, apart from <see cref="color"/>.</summary>
		public CanvasRenderer canvasRenderer
		{
			get
			{
				var renderer = GetComponent<CanvasRenderer>();
				return renderer != null ? renderer : gameObject.AddComponent<CanvasRenderer>();
			}
		}

		/// <summary>Fades the renderer's alpha to the target over the duration (at once if zero or inactive).</summary>
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			CanvasRenderer renderer = canvasRenderer;
			if (alphaFade != null)
			{
				StopCoroutine(alphaFade);
				alphaFade = null;
			}
			if (duration <= 0f || !isActiveAndEnabled)
			{
				renderer.SetAlpha(alpha);
				return;
			}
			alphaFade = StartCoroutine(FadeAlpha(renderer, alpha, duration, ignoreTimeScale));
		}

		private IEnumerator FadeAlpha(CanvasRenderer renderer, float target, float duration, bool ignoreTimeScale)
		{
			float start = renderer.GetAlpha();
			for (float elapsed = 0f; elapsed < duration; elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime)
			{
				renderer.SetAlpha(Mathf.Lerp(start, target, elapsed / duration));
				yield return null;
			}
			renderer.SetAlpha(target);
			alphaFade = null;
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
		[SerializeField]
		private bool m_Maskable = true;

		public bool maskable
		{
			get => m_Maskable;
			set => m_Maskable = value;
		}
	}
}
