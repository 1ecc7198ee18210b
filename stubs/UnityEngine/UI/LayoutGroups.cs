// Stand-in for the engine's UI layout components that the game requires (children are not laid out).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class VerticalLayoutGroup : UIBehaviour
	{
	}

	public class ContentSizeFitter : UIBehaviour
	{
	}
}
