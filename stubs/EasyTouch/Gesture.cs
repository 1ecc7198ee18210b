// Stand-in for EasyTouch's Gesture: what a recognised touch gesture tells its listeners.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
	public class Gesture
	{
		public int fingerIndex;
		public Vector2 startPosition;
		public Vector2 position;
		public Vector2 deltaPosition;
		public EasyTouch.SwipeDirection swipe;

		/// <summary>The UI element under the finger, as the device layer (host) found it; null when over the scene.</summary>
		public GameObject pickedUIElement;

		public bool IsOverUIElement() => pickedUIElement != null && pickedUIElement.activeInHierarchy;

		/// <summary>Whether the finger lies inside the rectangle (screen-space canvas: world units are pixels).</summary>
		public bool IsOverRectTransform(RectTransform tr)
		{
			if (tr == null || !tr.gameObject.activeInHierarchy)
			{
				return false;
			}
			Vector3 local = tr.InverseTransformPoint(new Vector3(position.x, position.y, tr.position.z));
			return tr.rect.Contains(new Vector2(local.x, local.y));
		}
	}
}
