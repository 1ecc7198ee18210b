// Stand-in for the engine's CanvasRenderer: the colour and alpha a UI graphic is drawn with (nothing is drawn).
namespace UnityEngine
{
	public sealed partial class CanvasRenderer : Component
	{
		private Color color = Color.white;

		public float GetAlpha() => color.a;

		public void SetAlpha(float alpha) => color.a = alpha;

		public Color GetColor() => color;

		public void SetColor(Color value) => color = value;
	}
}
