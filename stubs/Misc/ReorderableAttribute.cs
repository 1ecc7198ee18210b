// Stand-in for UnityToolbag's Reorderable attribute, which marks a list for a reorderable inspector.
using UnityEngine;

namespace UnityToolbag
{
	public class ReorderableAttribute : PropertyAttribute
	{
	}
}
