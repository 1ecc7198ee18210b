/*
 * Groups several settings into one horizontal row that acts as a single ISetting in a vertical
 * list. Selection and navigation reads go to the first child, while navigation writes, activation,
 * up/down links and copy refresh go to every child. Each Add reparents the child and rebuilds the
 * wrapping left/right links.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingContainer : MonoBehaviour, ISetting
{
	private List<ISetting> toggles = new List<ISetting>();

	/// <summary>
	/// At least one Add is required first; with an empty list, indexing element 0 throws.
	/// </summary>
	public Selectable Selectable => toggles[0].Selectable;

	public Navigation Navigation
	{
		get
		{
			return toggles[0].Navigation;
		}
		set
		{
			// The same Navigation value is written to each child.
			for (int i = 0; i < toggles.Count; i++)
			{
				toggles[i].Navigation = value;
			}
		}
	}

	public Transform Transform => transform;

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
		toggles.ForEach(delegate(ISetting x)
		{
			x.SetActive(active);
		});
	}

	public void Add(ISetting toggle)
	{
		toggles.Add(toggle);
		toggle.Transform.SetParent(Transform);
		UpdateNavigation();
	}

	public void SetUpDownNavigation(Selectable up, Selectable down)
	{
		for (int i = 0; i < toggles.Count; i++)
		{
			toggles[i].SetUpDownNavigation(up, down);
		}
	}

	private void UpdateNavigation()
	{
		for (int i = 0; i < toggles.Count; i++)
		{
			// Left and right wrap around: with three children, child 0's left is 2 and child 2's
			// right is 0. A single child links to itself.
			int leftIndex = (i - 1 >= 0) ? (i - 1) : (toggles.Count - 1);
			int rightIndex = (i + 1 <= toggles.Count - 1) ? (i + 1) : 0;
			Navigation navigation = toggles[i].Navigation;
			navigation.mode = Navigation.Mode.Explicit;
			navigation.selectOnLeft = toggles[leftIndex].Selectable;
			navigation.selectOnRight = toggles[rightIndex].Selectable;
			toggles[i].Navigation = navigation;
		}
	}

	public void UpdateCopy()
	{
		foreach (ISetting toggle in toggles)
		{
			toggle.UpdateCopy();
		}
	}
}
