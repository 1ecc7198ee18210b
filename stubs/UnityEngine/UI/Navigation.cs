// Stand-in for the engine's UI Navigation settings: how a Selectable finds its neighbours.
using System;

namespace UnityEngine.UI
{
	[Serializable]
	public struct Navigation
	{
		[Flags]
		public enum Mode
		{
			None = 0,
			Horizontal = 1,
			Vertical = 2,
			Automatic = 3,
			Explicit = 4
		}

		public Mode mode { get; set; }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }

		public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
	}
}
