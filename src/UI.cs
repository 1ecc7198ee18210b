/*
 * Toggles a canvas's visibility and interactivity, and in Awake stores its scaled size in a static
 * that later instances overwrite.
 */
using UnityEngine;

public class UI : MonoBehaviour 
{
	// Set screen dimentions after scaler
	public static Vector2 ScaledScreen { get; private set; }

	private CanvasGroup canvasGroup;

	public bool HideUI
	{
		get { return hideUI; }
		set
		{
			hideUI = value;
			// Only alpha changes; the canvas still takes input unless SetUIInteractable(false) is
			// also called.
			if(hideUI)
				canvasGroup.alpha = 0f;
			else
				canvasGroup.alpha = 1f;
		}
	}
	private bool hideUI = false;

	public void SetUIInteractable(bool interactable)
	{
		canvasGroup.interactable = interactable;
	}

	void Awake()
	{
		canvasGroup = gameObject.GetComponent<CanvasGroup>();
		ScaledScreen = gameObject.GetComponent<RectTransform>().sizeDelta;
	}
}
