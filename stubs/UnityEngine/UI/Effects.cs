// Stand-in for the engine's UI outline effect (nothing is drawn; it can be switched on and off).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Outline : UIBehaviour
	{
	}
}
