// Stand-in for the engine's EventSystem: the UI selection, the active input module and clicks sent by a host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Keeps the selected object, sends it select and deselect events, and each frame lets the first enabled input
	/// module process input. <see cref="Click(GameObject)"/> is how a host or test clicks an object as a pointer would.
	/// </summary>
	[DisallowMultipleComponent]
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> systems = new List<EventSystem>();

		[SerializeField]
		private GameObject m_FirstSelected;
		[SerializeField]
		private bool m_sendNavigationEvents = true;
		[SerializeField]
		private int m_DragThreshold = 10;

		[System.NonSerialized]
		private GameObject currentSelected;
		[System.NonSerialized]
		private BaseInputModule activeModule;

		/// <summary>The first enabled event system.</summary>
		public static EventSystem current
		{
			get
			{
				systems.RemoveAll(s => s == null);
				return systems.Count > 0 ? systems[0] : null;
			}
			set
			{
				if (systems.Remove(value))
				{
					systems.Insert(0, value);
				}
			}
		}

		public GameObject firstSelectedGameObject
		{
			get => m_FirstSelected;
			set => m_FirstSelected = value;
		}

		public bool sendNavigationEvents
		{
			get => m_sendNavigationEvents;
			set => m_sendNavigationEvents = value;
		}

		public int pixelDragThreshold
		{
			get => m_DragThreshold;
			set => m_DragThreshold = value;
		}

		public GameObject currentSelectedGameObject => currentSelected;
		public BaseInputModule currentInputModule => activeModule;
		public bool alreadySelecting { get; private set; }

		public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (alreadySelecting)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			alreadySelecting = true;
			try
			{
				if (selected == currentSelected)
				{
					return;
				}
				ExecuteEvents.Execute(currentSelected, pointer, ExecuteEvents.deselectHandler);
				currentSelected = selected;
				ExecuteEvents.Execute(currentSelected, pointer, ExecuteEvents.selectHandler);
			}
			finally
			{
				alreadySelecting = false;
			}
		}

		/// <summary>
		/// Clicks the active object of that name as a pointer would (press, release, click), preferring one that
		/// handles clicks. False if no such object takes the click.
		/// </summary>
		public bool Click(string objectName)
		{
			GameObject[] named = FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == objectName).ToArray();
			GameObject target = named.FirstOrDefault(g => ExecuteEvents.GetEventHandler<IPointerClickHandler>(g) != null) ?? named.FirstOrDefault();
			return target != null && Click(target);
		}

		/// <summary>Presses and releases the pointer on the target: the press selects, the click goes to the first click handler upwards.</summary>
		public bool Click(GameObject target)
		{
			if (target == null || !target.activeInHierarchy)
			{
				return false;
			}
			var pointer = new PointerEventData(this)
			{
				pointerId = -1,
				button = PointerEventData.InputButton.Left,
				position = target.transform.position,
				pressPosition = target.transform.position,
				pointerEnter = target,
				rawPointerPress = target,
				eligibleForClick = true,
				clickCount = 1,
				clickTime = Time.unscaledTime
			};
			if (ExecuteEvents.GetEventHandler<ISelectHandler>(target) != currentSelected)
			{
				SetSelectedGameObject(null, pointer);
			}
			GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, pointer, ExecuteEvents.pointerDownHandler);
			GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			pointer.pointerPress = pressed != null ? pressed : clickHandler;
			ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerUpHandler);
			return clickHandler != null && ExecuteEvents.Execute(clickHandler, pointer, ExecuteEvents.pointerClickHandler);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			systems.Add(this);
		}

		protected override void OnDisable()
		{
			if (activeModule != null)
			{
				activeModule.DeactivateModule();
				activeModule = null;
			}
			systems.Remove(this);
			base.OnDisable();
		}

		protected virtual void Update()
		{
			if (current != this)
			{
				return;
			}
			BaseInputModule module = GetComponents<BaseInputModule>().FirstOrDefault(m => m.isActiveAndEnabled && m.IsModuleSupported() && m.ShouldActivateModule());
			if (module != activeModule)
			{
				if (activeModule != null)
				{
					activeModule.DeactivateModule();
				}
				activeModule = module;
				if (activeModule != null)
				{
					activeModule.ActivateModule();
				}
			}
			if (activeModule != null)
			{
				activeModule.UpdateModule();
				activeModule.Process();
			}
		}
	}
}
