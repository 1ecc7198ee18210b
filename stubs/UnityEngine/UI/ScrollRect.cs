// Stand-in for the engine's ScrollRect: a content rectangle moved inside a viewport, read as normalized positions.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// The normalized position says how far the content is scrolled along its hidden part: 0 shows the content's
	/// left (bottom) edge, 1 its right (top) edge. Setting it moves the content (a child of the viewport) and fires
	/// onValueChanged. Nothing scrolls by itself: there is no dragging or inertia.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField]
		private RectTransform m_Content;
		[SerializeField]
		private RectTransform m_Viewport;
		[SerializeField]
		private bool m_Horizontal = true;
		[SerializeField]
		private bool m_Vertical = true;
		[SerializeField]
		private bool m_Inertia = true;
		[SerializeField]
		private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		public RectTransform content { get => m_Content; set => m_Content = value; }
		public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
		public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
		public bool vertical { get => m_Vertical; set => m_Vertical = value; }
		public bool inertia { get => m_Inertia; set => m_Inertia = value; }
		public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public Vector2 velocity { get; set; }

		public RectTransform viewRect => m_Viewport != null ? m_Viewport : (RectTransform)transform;

		public float horizontalNormalizedPosition
		{
			get => GetNormalized(0);
			set => SetNormalized(value, 0);
		}

		public float verticalNormalizedPosition
		{
			get => GetNormalized(1);
			set => SetNormalized(value, 1);
		}

		public Vector2 normalizedPosition
		{
			get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
			set
			{
				SetNormalized(value.x, 0);
				SetNormalized(value.y, 1);
			}
		}

		private float GetNormalized(int axis)
		{
			if (m_Content == null)
			{
				return 0f;
			}
			Rect view = viewRect.rect, content = m_Content.rect;
			float hidden = Size(content, axis) - Size(view, axis);
			float contentMin = Min(content, axis) + Axis(m_Content.localPosition, axis);
			if (hidden <= 0f)
			{
				return Min(view, axis) > contentMin ? 1f : 0f;
			}
			return (Min(view, axis) - contentMin) / hidden;
		}

		private void SetNormalized(float value, int axis)
		{
			if (m_Content == null)
			{
				return;
			}
			Rect view = viewRect.rect, content = m_Content.rect;
			float hidden = Mathf.Max(0f, Size(content, axis) - Size(view, axis));
			float position = Min(view, axis) - Min(content, axis) - value * hidden;
			Vector3 local = m_Content.localPosition;
			if (Mathf.Approximately(Axis(local, axis), position))
			{
				return;
			}
			m_Content.localPosition = axis == 0 ? new Vector3(position, local.y, local.z) : new Vector3(local.x, position, local.z);
			m_OnValueChanged.Invoke(normalizedPosition);
		}

		private static float Size(Rect r, int axis) => axis == 0 ? r.width : r.height;
		private static float Min(Rect r, int axis) => axis == 0 ? r.xMin : r.yMin;
		private static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : v.y;
	}
}
