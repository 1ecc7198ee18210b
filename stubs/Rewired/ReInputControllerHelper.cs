// Stand-in for Rewired's ReInput.ControllerHelper: the connected devices, joystick assignment and the last active device.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
	public delegate void ActiveControllerChangedDelegate(Controller controller);

	public static partial class ReInput
	{
		public sealed class ControllerHelper
		{
			private readonly List<Joystick> joysticks = new List<Joystick>();
			private readonly List<ActiveControllerChangedDelegate> lastActiveChanged = new List<ActiveControllerChangedDelegate>();
			private Controller lastActive;
			private int nextJoystickId;

			internal ControllerHelper()
			{
				Keyboard = new Keyboard();
			}

			public Keyboard Keyboard { get; }
			public IList<Joystick> Joysticks => joysticks.ToList().AsReadOnly();
			public int joystickCount => joysticks.Count;

			public Joystick GetJoystick(int joystickId) => joysticks.FirstOrDefault(j => j.id == joystickId);

			public Controller GetController(ControllerType controllerType, int controllerId)
			{
				switch (controllerType)
				{
					case ControllerType.Keyboard:
						return controllerId == Keyboard.id ? Keyboard : null;
					case ControllerType.Joystick:
						return GetJoystick(controllerId);
					default:
						return null;
				}
			}

			public bool IsJoystickAssigned(Joystick joystick) => players.AllPlayers.Any(p => p.controllers.ContainsController(joystick));

			public Controller GetLastActiveController() => lastActive;

			public void AddLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate handler)
			{
				if (handler != null && !lastActiveChanged.Contains(handler))
				{
					lastActiveChanged.Add(handler);
				}
			}

			public void RemoveLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate handler) => lastActiveChanged.Remove(handler);

			/// <summary>
			/// Gives an unassigned joystick to the first playing player without a joystick, or else (when more than one
			/// is allowed per player) to the first playing player below the limit. Returns whether it was assigned.
			/// </summary>
			public bool AutoAssignJoystick(Joystick joystick)
			{
				if (joystick == null || !joystick.isConnected || IsJoystickAssigned(joystick))
				{
					return false;
				}
				int max = configuration.maxJoysticksPerPlayer;
				Player target = players.Players.FirstOrDefault(p => p.isPlaying && p.controllers.joystickCount == 0)
					?? players.Players.FirstOrDefault(p => p.isPlaying && p.controllers.joystickCount < max);
				if (target == null)
				{
					return false;
				}
				target.controllers.AddController(joystick, true);
				return true;
			}

			/// <summary>Auto-assigns every unassigned joystick; returns how many were assigned.</summary>
			public int AutoAssignJoysticks()
			{
				int count = 0;
				foreach (Joystick joystick in joysticks.ToArray())
				{
					if (AutoAssignJoystick(joystick))
					{
						count++;
					}
				}
				return count;
			}

			/// <summary>Simulates plugging in a gamepad: it is auto-assigned (if the Input Manager says so) and connection is reported.</summary>
			public Joystick ConnectJoystick(string name, Guid hardwareTypeGuid = default, int vibrationMotorCount = 2)
			{
				var joystick = new Joystick(nextJoystickId++, name, hardwareTypeGuid, vibrationMotorCount);
				joysticks.Add(joystick);
				if (configuration.autoAssignJoysticks)
				{
					AutoAssignJoystick(joystick);
				}
				RaiseConnected(joystick);
				return joystick;
			}

			internal void SetLastActive(Controller controller)
			{
				if (lastActive == controller)
				{
					return;
				}
				lastActive = controller;
				foreach (ActiveControllerChangedDelegate handler in lastActiveChanged.ToArray())
				{
					handler(controller);
				}
			}
		}
	}
}
