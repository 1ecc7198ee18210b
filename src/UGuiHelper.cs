using UnityEngine;

public static class UGuiHelper
{
	/// <summary>Puts a copy of a UI object where its template is: under the same parent, with the same layout.</summary>
	public static void CopyRectTransSettings(GameObject template, GameObject copy)
	{
		var from = (RectTransform)template.transform;
		var to = (RectTransform)copy.transform;
		to.SetParent(from.parent, false);
		to.anchorMin = from.anchorMin;
		to.anchorMax = from.anchorMax;
		to.pivot = from.pivot;
		to.sizeDelta = from.sizeDelta;
		to.anchoredPosition = from.anchoredPosition;
		to.localRotation = from.localRotation;
		to.localScale = from.localScale;
	}
}
