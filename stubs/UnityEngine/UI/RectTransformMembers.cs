// Stand-in for the engine's RectTransform offsets and corners, and RectTransformUtility's screen points.
namespace UnityEngine
{
	/// <summary>Offsets and corners, following the core's model: the rectangle is sizeDelta around the pivot at anchoredPosition.</summary>
	public partial class RectTransform
	{
		public enum Axis
		{
			Horizontal,
			Vertical
		}

		public Vector3 anchoredPosition3D
		{
			get => localPosition;
			set => localPosition = value;
		}

		/// <summary>The lower-left corner relative to the anchors; setting it keeps the upper-right corner.</summary>
		public Vector2 offsetMin
		{
			get => anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
			set
			{
				Vector2 max = offsetMax;
				sizeDelta = max - value;
				anchoredPosition = value + new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
			}
		}

		/// <summary>The upper-right corner relative to the anchors; setting it keeps the lower-left corner.</summary>
		public Vector2 offsetMax
		{
			get => anchoredPosition + new Vector2(sizeDelta.x * (1f - pivot.x), sizeDelta.y * (1f - pivot.y));
			set
			{
				Vector2 min = offsetMin;
				sizeDelta = value - min;
				anchoredPosition = min + new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
			}
		}
	}

	/// <summary>Screen points of UI elements: with no camera (a screen-space overlay canvas) world and screen coincide.</summary>
	public static partial class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
	}
}
