// Stand-in for the engine's Canvas: the root of a UI, sized to the screen (divided by its scale factor) when on screen.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace
	}

	public sealed partial class Canvas : Behaviour
	{
		[SerializeField]
		private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
		[SerializeField]
		private float m_ScaleFactor = 1f;
		[SerializeField]
		private int m_SortingOrder;
		[SerializeField]
		private bool m_OverrideSorting;

		public RenderMode renderMode
		{
			get => m_RenderMode;
			set
			{
				m_RenderMode = value;
				FitToScreen();
			}
		}

		public float scaleFactor
		{
			get => m_ScaleFactor;
			set
			{
				m_ScaleFactor = Mathf.Max(value, 1e-4f);
				FitToScreen();
			}
		}

		public int sortingOrder
		{
			get => m_SortingOrder;
			set => m_SortingOrder = value;
		}

		public bool overrideSorting
		{
			get => m_OverrideSorting;
			set => m_OverrideSorting = value;
		}

		public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;

		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null)
					{
						root = c;
					}
				}
				return root;
			}
		}

		/// <summary>Brings every screen canvas up to the current screen size.</summary>
		public static void ForceUpdateCanvases()
		{
			foreach (Canvas canvas in FindObjectsOfType<Canvas>())
			{
				canvas.FitToScreen();
			}
		}

		private void OnEnable() => FitToScreen();

		/// <summary>A root screen-space canvas covers the screen: centred on it, scaled by the scale factor, sized screen / scale.</summary>
		private void FitToScreen()
		{
			if (!isRootCanvas || m_RenderMode == RenderMode.WorldSpace || !(transform is RectTransform rect))
			{
				return;
			}
			rect.localScale = new Vector3(m_ScaleFactor, m_ScaleFactor, m_ScaleFactor);
			rect.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
			rect.sizeDelta = new Vector2(Screen.width / m_ScaleFactor, Screen.height / m_ScaleFactor);
		}
	}
}
