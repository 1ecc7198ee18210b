// Stand-in for Rewired's Switch platform component, which the game looks up beside its input detection.
using UnityEngine;

namespace Rewired.Platforms.Switch
{
	/// <summary>The console's controller settings component; it has no work to do off the console.</summary>
	public class NintendoSwitchInputManager : MonoBehaviour
	{
	}
}
