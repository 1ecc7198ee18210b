// Stand-in for the engine's Gizmos: editor drawing, which does nothing here.
namespace UnityEngine
{
	public static partial class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
