using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A popup that asks the player to confirm. It shows a text and a confirm button, optionally a back
/// button, and when it closes it calls exactly one of the two callbacks.
/// </summary>
public class ConfirmWidgetUI : GuiState
{
	[SerializeField]
	private Text messageText;

	[SerializeField]
	private Button confirmButton;

	[SerializeField]
	private Button backButton;

	private Action onConfirm;
	private Action onBack;

	/// <summary>
	/// Shows the popup. With localize the text is a localization key, otherwise it is shown as given.
	/// Either callback may be null. A popup already showing takes the new text and callbacks.
	/// </summary>
	public void Show(string text, bool localize, Action onConfirm, Action onBack, TextAnchor textAlignment, bool showBackButton)
	{
		this.onConfirm = onConfirm;
		this.onBack = onBack;

		if (localize)
		{
			Localization localization = Localization.Instance;
			messageText.text = localization.ReplaceActionsWithButtons(localization.LocalizationModel.GetText(text));
		}
		else
		{
			messageText.text = text;
		}
		messageText.alignment = textAlignment;
		backButton.gameObject.SetActive(showBackButton);

		SetActive(true);
	}

	protected override void OnInitialize()
	{
		confirmButton.onClick.AddListener(OnTapConfirm);
		backButton.onClick.AddListener(OnTapBack);
	}

	protected override void OnCancelInput()
	{
		if (backButton.gameObject.activeSelf)
		{
			OnTapBack();
		}
	}

	private void OnTapConfirm()
	{
		Close(onConfirm);
	}

	private void OnTapBack()
	{
		Close(onBack);
	}

	/// <summary>Hides the popup first, so that the callback may show it again or move on.</summary>
	private void Close(Action callback)
	{
		if (!IsActive)
		{
			return;
		}

		Audio.PlayButtonSound();
		onConfirm = null;
		onBack = null;
		SetActive(false);

		if (callback != null)
		{
			callback();
		}
	}
}
