using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level select screen: the coin count, one button per level with its name and state, a message, and back.
/// The buttons only report taps; the level select state decides what they do.
/// </summary>
public class LevelSelectUI : WalletScreenUI
{
	public Action<LevelName> OnLevelTapped;

	[SerializeField]
	private Text messageText;

	/// <summary>A hidden button with a text child, that each level's button is cloned from.</summary>
	[SerializeField]
	private Button levelButtonTemplate;

	private readonly Dictionary<LevelName, Button> levelButtons = new Dictionary<LevelName, Button>();

	/// <summary>Shows a level's name and state on its button, named "levelButton" and the level.</summary>
	public void SetLevel(LevelName level, string state)
	{
		Button button;
		if (!levelButtons.TryGetValue(level, out button))
		{
			button = Instantiate(levelButtonTemplate, levelButtonTemplate.transform.parent);
			button.name = "levelButton" + level;
			button.gameObject.SetActive(true);
			button.onClick.AddListener(delegate { OnTapLevel(level); });
			levelButtons.Add(level, button);
		}
		string levelName = Localization.Instance.LocalizationModel.GetText("levelselect-level-name-" + level.ToString().ToLower());
		button.GetComponentInChildren<Text>().text = levelName + ": " + state;
	}

	public void ShowMessage(string text)
	{
		messageText.text = text;
	}

	protected override void OnInitialize()
	{
		levelButtonTemplate.gameObject.SetActive(false);
		base.OnInitialize();
	}

	protected override void OnActivate()
	{
		messageText.text = string.Empty;
		base.OnActivate();
	}


	private void OnTapLevel(LevelName level)
	{
		Audio.PlayButtonSound();
		if (OnLevelTapped != null)
		{
			OnLevelTapped(level);
		}
	}
}
