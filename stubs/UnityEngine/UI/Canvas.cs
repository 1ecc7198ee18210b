// Stand-in for the engine's Canvas: the root of a UI, sized to the screen.
namespace UnityEngine
{
	public sealed partial class Canvas : Behaviour
	{
		private bool IsRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;

		/// <summary>Brings every root canvas up to the current screen size.</summary>
		public static void ForceUpdateCanvases()
		{
			foreach (Canvas canvas in FindObjectsOfType<Canvas>())
			{
				canvas.FitToScreen();
			}
		}

		private void OnEnable() => FitToScreen();

		/// <summary>A root canvas covers the screen: centred on it and as large as it.</summary>
		private void FitToScreen()
		{
			if (IsRootCanvas && transform is RectTransform rect)
			{
				rect.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
				rect.sizeDelta = new Vector2(Screen.width, Screen.height);
			}
		}
	}
}
