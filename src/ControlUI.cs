using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on-screen controls shown while driving: a pause button, and the pictures of the touch controls,
/// each named after its action ("left", "right", "brake", ...). The pictures follow the player's settings
/// (shown at all, steering buttons only with the button scheme) and can be shown one by one as hints.
/// </summary>
public class ControlUI : GuiState
{
	private const string STEER_LEFT = "left";
	private const string STEER_RIGHT = "right";

	public Action OnPauseTapped;

	[SerializeField]
	private Button pauseButton;

	[SerializeField]
	private GameObject[] buttons;

	/// <summary>Shows or hides the control whose object has the given name (case is ignored).</summary>
	public void SetButtonVisibility(string buttonName, bool visible)
	{
		foreach (GameObject button in buttons)
		{
			if (string.Equals(button.name, buttonName, StringComparison.OrdinalIgnoreCase))
			{
				button.SetActive(visible);
			}
		}
	}

	public void HideAllButtons()
	{
		foreach (GameObject button in buttons)
		{
			button.SetActive(false);
		}
	}

	protected override void OnInitialize()
	{
		pauseButton.onClick.AddListener(OnTapPause);
	}

	protected override void OnActivate()
	{
		ShowButtonsFromSettings();
	}

	private void ShowButtonsFromSettings()
	{
		bool show = PlatformDependent.AllowOnScreenTouchControls && PlayerData.ShowControls;
		bool tilt = PlayerData.SelectedControlScheme == ControlSchemeName.Tilt;
		foreach (GameObject button in buttons)
		{
			bool steering = string.Equals(button.name, STEER_LEFT, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(button.name, STEER_RIGHT, StringComparison.OrdinalIgnoreCase);
			button.SetActive(show && !(tilt && steering));
		}
	}

	private void OnTapPause()
	{
		Audio.PlayButtonSound();
		if (OnPauseTapped != null)
		{
			OnPauseTapped();
		}
	}
}
