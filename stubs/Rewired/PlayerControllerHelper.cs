// Stand-in for Rewired's Player.ControllerHelper: the devices assigned to a player.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
	public sealed partial class Player
	{
		public sealed class ControllerHelper
		{
			private readonly Player player;
			private readonly List<Controller> assigned = new List<Controller>();

			internal ControllerHelper(Player player)
			{
				this.player = player;
			}

			public IEnumerable<Controller> Controllers => assigned.ToArray();
			public IList<Joystick> Joysticks => assigned.OfType<Joystick>().ToList().AsReadOnly();
			public int joystickCount => assigned.Count(c => c is Joystick);

			public bool ContainsController(Controller controller) => assigned.Contains(controller);

			public void AddController(Controller controller, bool removeFromOtherPlayers)
			{
				// A null or disconnected controller is dropped without an error, and adding one a
				// second time leaves the list unchanged.
				if (controller == null || !controller.isConnected)
				{
					return;
				}
				if (removeFromOtherPlayers && ReInput.isReady)
				{
					foreach (Player other in ReInput.players.AllPlayers)
					{
						if (other != player)
						{
							other.controllers.RemoveController(controller);
						}
					}
				}
				if (!assigned.Contains(controller))
				{
					assigned.Add(controller);
				}
			}

			public void AddController(ControllerType controllerType, int controllerId, bool removeFromOtherPlayers)
			{
				Controller controller = ReInput.isReady ? ReInput.controllers.GetController(controllerType, controllerId) : null;
				if (controller == null)
				{
					Debug.LogWarning("Rewired: no " + controllerType + " controller with id " + controllerId);
					return;
				}
				AddController(controller, removeFromOtherPlayers);
			}

			public void RemoveController(Controller controller)
			{
				assigned.Remove(controller);
			}

			public void ClearAllControllers()
			{
				assigned.Clear();
			}
		}
	}
}
