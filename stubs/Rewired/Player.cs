// Stand-in for Rewired's Player: reads actions from the simulated devices assigned to it.
using UnityEngine;

namespace Rewired
{
	/// <summary>
	/// One player of the Input Manager (ids 0..n-1). An action's value is the strongest value among the enabled
	/// devices assigned to this player; a button is pressed at <see cref="Controller.ButtonThreshold"/> or more
	/// (negative button: that far below zero), and goes down or up in the frame in which that changes.
	/// </summary>
	public sealed partial class Player
	{
		internal Player(int id, string name, string descriptiveName)
		{
			this.id = id;
			this.name = name;
			this.descriptiveName = descriptiveName;
			controllers = new ControllerHelper(this);
		}

		public int id { get; }
		public string name { get; }
		public string descriptiveName { get; }

		/// <summary>Whether the player takes part: joysticks are auto-assigned to playing players only.</summary>
		public bool isPlaying { get; set; } = true;

		public ControllerHelper controllers { get; }

		public bool GetButton(int actionId) => Controller.IsPressed(Value(actionId, false));
		public bool GetButton(string actionName) => GetButton(ActionId(actionName));
		public bool GetButtonDown(int actionId) => Controller.IsPressed(Value(actionId, false)) && !Controller.IsPressed(Value(actionId, true));
		public bool GetButtonDown(string actionName) => GetButtonDown(ActionId(actionName));
		public bool GetButtonUp(int actionId) => !Controller.IsPressed(Value(actionId, false)) && Controller.IsPressed(Value(actionId, true));
		public bool GetButtonUp(string actionName) => GetButtonUp(ActionId(actionName));
		public bool GetNegativeButton(int actionId) => Controller.IsPressed(-Value(actionId, false));
		public bool GetNegativeButton(string actionName) => GetNegativeButton(ActionId(actionName));
		public bool GetNegativeButtonDown(int actionId) => Controller.IsPressed(-Value(actionId, false)) && !Controller.IsPressed(-Value(actionId, true));
		public bool GetNegativeButtonDown(string actionName) => GetNegativeButtonDown(ActionId(actionName));
		public float GetAxis(int actionId) => Value(actionId, false);
		public float GetAxis(string actionName) => GetAxis(ActionId(actionName));
		public float GetAxisRaw(int actionId) => Value(actionId, false);
		public float GetAxisRaw(string actionName) => GetAxisRaw(ActionId(actionName));

		private float Value(int actionId, bool previousFrame)
		{
			if (actionId < 0)
			{
				return 0f;
			}
			float strongest = 0f;
			foreach (Controller controller in controllers.Controllers)
			{
				float value = controller.GetValue(actionId, previousFrame);
				if (Mathf.Abs(value) > Mathf.Abs(strongest))
				{
					strongest = value;
				}
			}
			return strongest;
		}

		private static int ActionId(string actionName)
		{
			InputAction action = ReInput.isReady ? ReInput.mapping.GetAction(actionName) : null;
			if (action == null)
			{
				Debug.LogError("Rewired: no action named " + actionName);
				return -1;
			}
			return action.id;
		}

		public override string ToString() => name;
	}
}
