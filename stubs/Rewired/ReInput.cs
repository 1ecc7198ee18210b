// Stand-in for Rewired's ReInput: the input system's entry point, ready once the scene's InputManager wakes.
using System;
using System.Collections.Generic;

namespace Rewired
{
	public static partial class ReInput
	{
		private static InputManager owner;

		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

		public static bool isReady => owner != null;

		/// <summary>The players; null until ready.</summary>
		public static PlayerHelper players { get; private set; }

		/// <summary>The devices; null until ready.</summary>
		public static ControllerHelper controllers { get; private set; }

		/// <summary>The run-time settings; null until ready.</summary>
		public static ConfigHelper configuration { get; private set; }

		/// <summary>The action table; null until ready.</summary>
		public static MappingHelper mapping { get; private set; }

		internal static bool IsOwner(InputManager manager) => owner == manager;

		internal static void Initialize(InputManager manager)
		{
			// This copies the manager's action list, so actions added to the manager after it
			// wakes never reach the table, and a null list gives an empty table.
			var actions = new List<InputAction>(manager.actions ?? new List<InputAction>());
			mapping = new MappingHelper(actions);
			configuration = new ConfigHelper { maxJoysticksPerPlayer = manager.maxJoysticksPerPlayer, autoAssignJoysticks = manager.autoAssignJoysticks };
			players = new PlayerHelper(manager.playerCount);
			controllers = new ControllerHelper();
			owner = manager;
		}

		internal static void Shutdown()
		{
			owner = null;
			players = null;
			controllers = null;
			configuration = null;
			mapping = null;
		}

		internal static void RaiseConnected(Controller controller) => ControllerConnectedEvent?.Invoke(Args(controller));
		internal static void RaisePreDisconnect(Controller controller) => ControllerPreDisconnectEvent?.Invoke(Args(controller));
		internal static void RaiseDisconnected(Controller controller) => ControllerDisconnectedEvent?.Invoke(Args(controller));

		private static ControllerStatusChangedEventArgs Args(Controller controller) => new ControllerStatusChangedEventArgs(controller.name, controller.id, controller.type);
	}
}
