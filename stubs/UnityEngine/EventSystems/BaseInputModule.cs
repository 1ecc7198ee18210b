// Stand-in for the engine's BaseInputModule: the input reader that the EventSystem runs every frame.
namespace UnityEngine.EventSystems
{
	[RequireComponent(typeof(EventSystem))]
	public abstract class BaseInputModule : UIBehaviour
	{
		protected EventSystem eventSystem => GetComponent<EventSystem>();

		/// <summary>Reads this frame's input and sends the events it makes.</summary>
		public abstract void Process();

		public virtual bool IsModuleSupported() => true;

		public virtual bool ShouldActivateModule() => isActiveAndEnabled;

		public virtual void ActivateModule()
		{
		}

		public virtual void DeactivateModule()
		{
		}

		public virtual void UpdateModule()
		{
		}

		protected static MoveDirection DetermineMoveDirection(float x, float y) => DetermineMoveDirection(x, y, 0.6f);

		/// <summary>The stronger axis decides; below the dead zone there is no move.</summary>
		protected static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
		{
			if (new Vector2(x, y).sqrMagnitude < deadZone * deadZone)
			{
				return MoveDirection.None;
			}
			if (Mathf.Abs(x) > Mathf.Abs(y))
			{
				return x > 0f ? MoveDirection.Right : MoveDirection.Left;
			}
			return y > 0f ? MoveDirection.Up : MoveDirection.Down;
		}

		protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
		{
			return new AxisEventData(eventSystem)
			{
				moveVector = new Vector2(x, y),
				moveDir = DetermineMoveDirection(x, y, moveDeadZone)
			};
		}

		protected virtual BaseEventData GetBaseEventData() => new BaseEventData(eventSystem);
	}
}
