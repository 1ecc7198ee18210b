// Stand-in for Rewired's ControllerStatusChangedEventArgs: which device was connected or disconnected.
using System;

namespace Rewired
{
	public class ControllerStatusChangedEventArgs : EventArgs
	{
		public ControllerStatusChangedEventArgs(string name, int controllerId, ControllerType controllerType)
		{
			this.name = name;
			this.controllerId = controllerId;
			this.controllerType = controllerType;
		}

		public string name { get; }
		public int controllerId { get; }
		public ControllerType controllerType { get; }
	}
}
