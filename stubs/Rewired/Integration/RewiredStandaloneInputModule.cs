// Stand-in for Rewired's UI input module: turns player 0's UI actions into the EventSystem's move, submit and cancel events.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
	/// <summary>
	/// Each frame (the EventSystem calls <see cref="Process"/>) reads Rewired player 0: a move on the horizontal or
	/// vertical action goes to the selected object as an <see cref="AxisEventData"/> (a Selectable navigates), then to
	/// <see cref="OnAxisEventSent"/>; a held move repeats after <see cref="repeatDelay"/>, then
	/// <see cref="inputActionsPerSecond"/> times a second. The submit and cancel actions send those events to the
	/// selected object. Timing is unscaled, so menus work while the game is paused.
	/// </summary>
	public class RewiredStandaloneInputModule : BaseInputModule
	{
		public string horizontalAxis = "UIHorizontal";
		public string verticalAxis = "UIVertical";
		public string submitButton = "UISubmit";
		public string cancelButton = "UICancel";
		public float inputActionsPerSecond = 10f;
		public float repeatDelay = 0.5f;
		public float moveDeadZone = 0.6f;

		private Vector2 lastMoveVector;
		private float lastMoveTime;
		private int consecutiveMoves;

		public override void ActivateModule()
		{
			base.ActivateModule();
			EventSystem system = eventSystem;
			if (system.currentSelectedGameObject == null && system.firstSelectedGameObject != null)
			{
				system.SetSelectedGameObject(system.firstSelectedGameObject, GetBaseEventData());
			}
		}

		public override void Process()
		{
			Player player = ReInput.isReady ? ReInput.players.GetPlayer(0) : null;
			if (player == null || !eventSystem.sendNavigationEvents)
			{
				return;
			}
			if (!SendMoveEvent(player))
			{
				SendSubmitOrCancel(player);
			}
		}

		/// <summary>Called with every move event after the selected object got it, for subclasses to pass on.</summary>
		protected virtual void OnAxisEventSent(AxisEventData data)
		{
		}

		private bool SendMoveEvent(Player player)
		{
			Vector2 move = new Vector2(player.GetAxisRaw(horizontalAxis), player.GetAxisRaw(verticalAxis));
			bool pressedNow = false;
			if (player.GetButtonDown(horizontalAxis) || player.GetNegativeButtonDown(horizontalAxis))
			{
				pressedNow = true;
				if (Mathf.Abs(move.x) < moveDeadZone)
				{
					move.x = player.GetButtonDown(horizontalAxis) ? 1f : -1f;
				}
			}
			if (player.GetButtonDown(verticalAxis) || player.GetNegativeButtonDown(verticalAxis))
			{
				pressedNow = true;
				if (Mathf.Abs(move.y) < moveDeadZone)
				{
					move.y = player.GetButtonDown(verticalAxis) ? 1f : -1f;
				}
			}
			AxisEventData data = GetAxisEventData(move.x, move.y, moveDeadZone);
			if (data.moveDir == MoveDirection.None)
			{
				consecutiveMoves = 0;
				lastMoveVector = Vector2.zero;
				return false;
			}
			bool sameDirection = Vector2.Dot(move, lastMoveVector) > 0f;
			if (!pressedNow && sameDirection)
			{
				float wait = consecutiveMoves == 1 ? repeatDelay : 1f / inputActionsPerSecond;
				if (Time.unscaledTime < lastMoveTime + wait)
				{
					return false;
				}
			}
			consecutiveMoves = sameDirection && !pressedNow ? consecutiveMoves + 1 : 1;
			lastMoveVector = move;
			lastMoveTime = Time.unscaledTime;
			ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.moveHandler);
			OnAxisEventSent(data);
			return true;
		}

		private void SendSubmitOrCancel(Player player)
		{
			GameObject selected = eventSystem.currentSelectedGameObject;
			if (player.GetButtonDown(submitButton))
			{
				ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.submitHandler);
			}
			if (player.GetButtonDown(cancelButton))
			{
				ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.cancelHandler);
			}
		}
	}
}
