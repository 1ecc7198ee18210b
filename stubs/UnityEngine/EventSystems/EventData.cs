// Stand-in for the engine's event data: BaseEventData, PointerEventData, AxisEventData and MoveDirection.
namespace UnityEngine.EventSystems
{
	public enum MoveDirection
	{
		Left,
		Up,
		Right,
		Down,
		None
	}

	public abstract class AbstractEventData
	{
		protected bool m_Used;

		public virtual bool used => m_Used;

		public virtual void Use() => m_Used = true;

		public virtual void Reset() => m_Used = false;
	}

	public class BaseEventData : AbstractEventData
	{
		private readonly EventSystem eventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			this.eventSystem = eventSystem;
		}

		public BaseInputModule currentInputModule => eventSystem != null ? eventSystem.currentInputModule : null;

		/// <summary>The event system's selection; setting it selects through the event system.</summary>
		public GameObject selectedObject
		{
			get => eventSystem != null ? eventSystem.currentSelectedGameObject : null;
			set => eventSystem?.SetSelectedGameObject(value, this);
		}
	}

	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem)
		{
			moveVector = Vector2.zero;
			moveDir = MoveDirection.None;
		}

		public Vector2 moveVector { get; set; }
		public MoveDirection moveDir { get; set; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left,
			Right,
			Middle
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public int pointerId { get; set; } = -1;
		public InputButton button { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public int clickCount { get; set; }
		public float clickTime { get; set; }
		public bool eligibleForClick { get; set; }
		public bool dragging { get; set; }
		public GameObject pointerEnter { get; set; }
		/// <summary>
		/// This setter only stores the object; Unity's setter also moves the previous press into
		/// lastPress when the value changes.
		/// </summary>
		public GameObject pointerPress { get; set; }
		public GameObject rawPointerPress { get; set; }
	}
}
