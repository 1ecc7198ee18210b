/*
 * Finds descendants by name, either exactly or by substring, and sets a layer over a whole
 * hierarchy. Every search walks the list from GetComponentsInChildren, which includes the parent
 * itself, so the parent is skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameObjectHelper
{
	/// <summary>The first descendant whose name is the given one (or, when not exact, contains it).</summary>
	public static Transform FindChild(Transform parent, string name, bool exactMatch)
	{
		Transform[] found = FindChildren(parent, name, exactMatch);
		return found.Length > 0 ? found[0] : null;
	}

	/// <summary>All descendants whose name is the given one (or, when not exact, contains it).</summary>
	public static Transform[] FindChildren(Transform parent, string name, bool exactMatch)
	{
		var found = new List<Transform>();
		// Passing true means inactive descendants are searched too.
		foreach (Transform child in parent.GetComponentsInChildren<Transform>(true))
		{
			if (child != parent && (exactMatch ? child.name == name : child.name.Contains(name)))
			{
				found.Add(child);
			}
		}
		return found.ToArray();
	}

	public static GameObject FindChildByName(GameObject parent, string name, bool includeInactive, bool exactMatch)
	{
		foreach (Transform child in parent.GetComponentsInChildren<Transform>(includeInactive))
		{
			// Compared with parent.transform because the list holds Transforms, not GameObjects.
			if (child != parent.transform && (exactMatch ? child.name == name : child.name.Contains(name)))
			{
				return child.gameObject;
			}
		}
		return null;
	}

	public static T FindChildComponentByName<T>(GameObject parent, string name) where T : Component
	{
		// Always includes inactive children and needs an exact name. Returns null when there is no
		// such child or it has no T.
		GameObject child = FindChildByName(parent, name, true, true);
		return child != null ? child.GetComponent<T>() : null;
	}

	public static void ApplyLayerRecursive(GameObject gameObject, int layer)
	{
		// The parent and its inactive descendants get the layer as well.
		foreach (Transform child in gameObject.GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.layer = layer;
		}
	}
}
