// Stand-in for Rewired's Keyboard controller: the one simulated keyboard (id 0).
namespace Rewired
{
	public sealed class Keyboard : Controller
	{
		internal Keyboard() : base(ControllerType.Keyboard, 0, "Keyboard")
		{
		}
	}
}
