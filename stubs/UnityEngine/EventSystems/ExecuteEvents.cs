// Stand-in for the engine's ExecuteEvents: sends an event to the enabled handler components of a game object.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			if (!(data is T valid))
			{
				throw new ArgumentException($"Invalid type: {data?.GetType()} passed to event expecting {typeof(T)}");
			}
			return valid;
		}

		/// <summary>
		/// Unity also offers functors such as pointerEnterHandler, pointerExitHandler, dragHandler
		/// and scrollHandler. This stub has only these eight, though it declares those handler
		/// interfaces.
		/// </summary>
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
		public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
		public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
		public static EventFunction<IMoveHandler> moveHandler { get; } = (h, d) => h.OnMove(ValidateEventData<AxisEventData>(d));
		public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);
		public static EventFunction<ICancelHandler> cancelHandler { get; } = (h, d) => h.OnCancel(d);

		/// <summary>Calls the functor on every active, enabled component of the target that handles T; true if any did.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = Handlers<T>(target);
			foreach (T handler in handlers)
			{
				try
				{
					functor(handler, eventData);
				}
				catch (Exception e)
				{
					PlayerLoop.Report(e);
				}
			}
			return handlers.Count > 0;
		}

		/// <summary>Sends the event to the first object from the root upwards that handles it, and returns that object.</summary>
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			GameObject handler = GetEventHandler<T>(root);
			if (handler != null)
			{
				Execute(handler, eventData, functor);
			}
			return handler;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
			{
				if (CanHandleEvent<T>(t.gameObject))
				{
					return t.gameObject;
				}
			}
			return null;
		}

		private static List<T> Handlers<T>(GameObject go)
		{
			var handlers = new List<T>();
			if (go == null || !go.activeInHierarchy)
			{
				return handlers;
			}
			foreach (T handler in go.GetComponents<T>())
			{
				if (!(handler is Behaviour behaviour) || behaviour.isActiveAndEnabled)
				{
					handlers.Add(handler);
				}
			}
			return handlers;
		}
	}
}
