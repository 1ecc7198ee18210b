using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a settings page, or a group of rows side by side: the page links the rows into a vertical
/// navigation loop and refreshes their texts when the language or the input platform changes.
/// </summary>
public interface ISetting
{
	/// <summary>The element that up/down navigation moves to.</summary>
	Selectable Selectable { get; }

	Navigation Navigation { get; set; }

	/// <summary>The row's own transform (rows are components, so by default the component's transform).</summary>
	Transform Transform => ((Component)this).transform;

	void SetActive(bool active);

	void SetUpDownNavigation(Selectable up, Selectable down);

	/// <summary>Looks the label up again and redraws the current value.</summary>
	void UpdateCopy();
}
