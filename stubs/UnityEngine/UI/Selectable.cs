// Stand-in for the engine's Selectable: interactable UI elements that the event system selects and navigates between.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// An element that can be selected. A move event selects the neighbour in that direction: the explicit one, or in
	/// the automatic modes the nearest enabled interactable Selectable that way by position. Non-interactable
	/// neighbours are passed over (an explicit chain is followed on through them).
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, ISelectHandler, IDeselectHandler
	{
		private static readonly List<Selectable> enabledSelectables = new List<Selectable>();

		[SerializeField]
		private Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField]
		private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField]
		private Graphic m_TargetGraphic;
		[SerializeField]
		private bool m_Interactable = true;

		public Navigation navigation
		{
			get => m_Navigation;
			set => m_Navigation = value;
		}

		public ColorBlock colors
		{
			get => m_Colors;
			set => m_Colors = value;
		}

		public Graphic targetGraphic
		{
			get => m_TargetGraphic;
			set => m_TargetGraphic = value;
		}

		public bool interactable
		{
			get => m_Interactable;
			set => m_Interactable = value;
		}

		/// <summary>Interactable itself and not switched off by a CanvasGroup above it.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (!group.enabled)
					{
						continue;
					}
					if (!group.interactable)
					{
						return false;
					}
					if (group.ignoreParentGroups)
					{
						return true;
					}
				}
			}
			return true;
		}

		public virtual void Select()
		{
			EventSystem system = EventSystem.current;
			if (system != null && !system.alreadySelecting)
			{
				system.SetSelectedGameObject(gameObject);
			}
		}

		public virtual Selectable FindSelectableOnLeft() => FindNavigable(MoveDirection.Left);
		public virtual Selectable FindSelectableOnRight() => FindNavigable(MoveDirection.Right);
		public virtual Selectable FindSelectableOnUp() => FindNavigable(MoveDirection.Up);
		public virtual Selectable FindSelectableOnDown() => FindNavigable(MoveDirection.Down);

		/// <summary>The nearest enabled, interactable, navigable Selectable in a world direction, favouring ones straight ahead.</summary>
		public Selectable FindSelectable(Vector3 dir)
		{
			dir = dir.normalized;
			Vector3 localDir = Quaternion.Inverse(transform.rotation) * dir;
			Vector3 origin = transform.TransformPoint(EdgePoint(localDir));
			Selectable best = null;
			float bestScore = 0f;
			foreach (Selectable candidate in enabledSelectables)
			{
				if (candidate == this || candidate == null || !candidate.IsNavigable())
				{
					continue;
				}
				Vector3 toCandidate = candidate.transform.TransformPoint(candidate.Center()) - origin;
				float ahead = Vector3.Dot(dir, toCandidate);
				if (ahead <= 0f)
				{
					continue;
				}
				float score = ahead / toCandidate.sqrMagnitude;
				if (score > bestScore)
				{
					bestScore = score;
					best = candidate;
				}
			}
			return best;
		}

		public virtual void OnMove(AxisEventData eventData)
		{
			switch (eventData.moveDir)
			{
				case MoveDirection.Left:
					Navigate(eventData, FindSelectableOnLeft());
					break;
				case MoveDirection.Right:
					Navigate(eventData, FindSelectableOnRight());
					break;
				case MoveDirection.Up:
					Navigate(eventData, FindSelectableOnUp());
					break;
				case MoveDirection.Down:
					Navigate(eventData, FindSelectableOnDown());
					break;
			}
		}

		/// <summary>A press selects an interactable element that takes part in navigation.</summary>
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsInteractable() && m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			}
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			enabledSelectables.Add(this);
		}

		protected override void OnDisable()
		{
			enabledSelectables.Remove(this);
			base.OnDisable();
		}

		private bool IsNavigable() => IsActive() && IsInteractable() && m_Navigation.mode != Navigation.Mode.None;

		private void Navigate(AxisEventData eventData, Selectable target)
		{
			if (target != null && target.IsActive())
			{
				eventData.selectedObject = target.gameObject;
			}
		}

		/// <summary>The neighbour this element's own settings name in a direction, whether or not it can take the selection.</summary>
		private Selectable Neighbour(MoveDirection direction)
		{
			Navigation.Mode mode = m_Navigation.mode;
			if (mode == Navigation.Mode.Explicit)
			{
				switch (direction)
				{
					case MoveDirection.Left: return m_Navigation.selectOnLeft;
					case MoveDirection.Right: return m_Navigation.selectOnRight;
					case MoveDirection.Up: return m_Navigation.selectOnUp;
					default: return m_Navigation.selectOnDown;
				}
			}
			bool horizontal = direction == MoveDirection.Left || direction == MoveDirection.Right;
			if ((mode & (horizontal ? Navigation.Mode.Horizontal : Navigation.Mode.Vertical)) == 0)
			{
				return null;
			}
			switch (direction)
			{
				case MoveDirection.Left: return FindSelectable(transform.rotation * Vector3.left);
				case MoveDirection.Right: return FindSelectable(transform.rotation * Vector3.right);
				case MoveDirection.Up: return FindSelectable(transform.rotation * Vector3.up);
				default: return FindSelectable(transform.rotation * Vector3.down);
			}
		}

		/// <summary>Follows neighbours in the direction until one is active and interactable.</summary>
		private Selectable FindNavigable(MoveDirection direction)
		{
			var visited = new HashSet<Selectable> { this };
			for (Selectable next = Neighbour(direction); next != null && visited.Add(next); next = next.Neighbour(direction))
			{
				if (next.IsActive() && next.IsInteractable())
				{
					return next;
				}
			}
			return null;
		}

		private Vector3 Center() => transform is RectTransform rect ? (Vector3)rect.rect.center : Vector3.zero;

		/// <summary>The point where a ray from the centre in the local direction leaves this element's rectangle.</summary>
		private Vector3 EdgePoint(Vector3 localDir)
		{
			if (!(transform is RectTransform rect))
			{
				return Vector3.zero;
			}
			Rect r = rect.rect;
			float largest = Mathf.Max(Mathf.Abs(localDir.x), Mathf.Abs(localDir.y));
			if (largest <= 0f)
			{
				return r.center;
			}
			Vector2 unit = new Vector2(localDir.x, localDir.y) / largest;
			return new Vector3(r.center.x + unit.x * r.width * 0.5f, r.center.y + unit.y * r.height * 0.5f, 0f);
		}
	}
}
