// Stand-in for Rewired's ReInput.ConfigHelper: the run-time settings of joystick assignment.
namespace Rewired
{
	public static partial class ReInput
	{
		public sealed class ConfigHelper
		{
			internal ConfigHelper()
			{
			}

			/// <summary>How many joysticks auto-assignment gives one player.</summary>
			public int maxJoysticksPerPlayer { get; set; } = 1;

			/// <summary>Whether a joystick is assigned to a player as soon as it connects.</summary>
			public bool autoAssignJoysticks { get; set; } = true;
		}
	}
}
