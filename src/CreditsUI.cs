/*
 * Scrolls the localized credits upward from the height the content had at initialization and sends
 * both the back button and cancel input through OnTapBack, which plays the button sound and raises
 * OnBackTapped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The credits screen: the credits (the text "credits") scroll up by themselves and start again from the top; back leaves.
/// </summary>
public class CreditsUI : GuiState
{
	public Action OnBackTapped;

	[SerializeField]
	private Button backButton;

	[SerializeField]
	private RectTransform creditsContent;

	[SerializeField]
	private Text creditsText;

	[SerializeField]
	private float scrollSpeed = 50f;

	private float startY;

	protected override void OnInitialize()
	{
		backButton.onClick.AddListener(OnTapBack);
		// Read only once, so every activation starts the scroll from the original position, not
		// from where the last visit stopped.
		startY = creditsContent.anchoredPosition.y;
	}

	protected override void OnActivate()
	{
		creditsText.text = Localization.Instance.LocalizationModel.GetText("credits");
		SetScroll(startY);
	}

	protected override void OnUpdate()
	{
		// Unscaled time keeps the scroll moving even when the time scale is zero; for example, at
		// 50 per second a 0.02 s frame moves it up 1 unit.
		float y = creditsContent.anchoredPosition.y + scrollSpeed * Time.unscaledDeltaTime;
		// For example, with startY 0 and a content height of 800, y jumps back to 0 once it passes
		// 800.
		if (y > startY + creditsContent.sizeDelta.y)
		{
			y = startY;
		}
		SetScroll(y);
	}

	protected override void OnCancelInput()
	{
		OnTapBack();
	}

	private void SetScroll(float y)
	{
		creditsContent.anchoredPosition = new Vector2(creditsContent.anchoredPosition.x, y);
	}

	private void OnTapBack()
	{
		Audio.PlayButtonSound();
		if (OnBackTapped != null)
		{
			OnBackTapped();
		}
	}
}
