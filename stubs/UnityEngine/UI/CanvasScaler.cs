// Stand-in for the engine's CanvasScaler: sets its Canvas's scale factor from the screen size and a reference resolution.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode
		{
			ConstantPixelSize,
			ScaleWithScreenSize,
			ConstantPhysicalSize
		}

		public enum ScreenMatchMode
		{
			MatchWidthOrHeight,
			Expand,
			Shrink
		}

		[SerializeField]
		private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
		[SerializeField]
		private float m_ScaleFactor = 1f;
		[SerializeField]
		private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
		[SerializeField]
		private ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
		[SerializeField]
		private float m_MatchWidthOrHeight;

		public ScaleMode uiScaleMode
		{
			get => m_UiScaleMode;
			set
			{
				m_UiScaleMode = value;
				Apply();
			}
		}

		public float scaleFactor
		{
			get => m_ScaleFactor;
			set
			{
				m_ScaleFactor = value;
				Apply();
			}
		}

		public Vector2 referenceResolution
		{
			get => m_ReferenceResolution;
			set
			{
				m_ReferenceResolution = value;
				Apply();
			}
		}

		public ScreenMatchMode screenMatchMode
		{
			get => m_ScreenMatchMode;
			set
			{
				m_ScreenMatchMode = value;
				Apply();
			}
		}

		/// <summary>0 matches the width, 1 the height, in between blends them (on a log scale).</summary>
		public float matchWidthOrHeight
		{
			get => m_MatchWidthOrHeight;
			set
			{
				m_MatchWidthOrHeight = Mathf.Clamp01(value);
				Apply();
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			Apply();
		}

		/// <summary>Follows screen size changes (setting the scale factor refits the canvas).</summary>
		protected virtual void Update() => Apply();

		private void Apply()
		{
			Canvas canvas = GetComponent<Canvas>();
			if (canvas == null || !canvas.isRootCanvas)
			{
				return;
			}
			float scale = m_ScaleFactor;
			if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize && m_ReferenceResolution.x > 0f && m_ReferenceResolution.y > 0f)
			{
				float widthRatio = Screen.width / m_ReferenceResolution.x;
				float heightRatio = Screen.height / m_ReferenceResolution.y;
				switch (m_ScreenMatchMode)
				{
					case ScreenMatchMode.Expand:
						scale = Mathf.Min(widthRatio, heightRatio);
						break;
					case ScreenMatchMode.Shrink:
						scale = Mathf.Max(widthRatio, heightRatio);
						break;
					default:
						scale = Mathf.Exp(Mathf.Lerp(Mathf.Log(widthRatio), Mathf.Log(heightRatio), m_MatchWidthOrHeight));
						break;
				}
			}
			else if (m_UiScaleMode == ScaleMode.ConstantPhysicalSize)
			{
				scale = Screen.dpi / 96f;
			}
			canvas.scaleFactor = scale;
		}
	}
}
