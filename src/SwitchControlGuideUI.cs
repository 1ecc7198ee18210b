using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The guide to the controller's controls (its slides step by themselves). Closing hides the guide
/// and then tells the screen that opened it, which shows itself again.
/// </summary>
public class SwitchControlGuideUI : GuiState
{
	public Action OnClose;

	[SerializeField]
	private Button closeButton;

	protected override void OnInitialize()
	{
		closeButton.onClick.AddListener(Close);
	}

	protected override void OnCancelInput()
	{
		Close();
	}

	private void Close()
	{
		if (!IsActive)
		{
			return;
		}

		Audio.PlayButtonSound();
		SetActive(false);
		if (OnClose != null)
		{
			OnClose();
		}
	}
}
