using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stats screen: the best stats and the career totals, one line each in their own format, and back.
/// </summary>
public class StatsUI : GuiState
{
	public Action OnBackTapped;

	[SerializeField]
	private Text bestsText;

	[SerializeField]
	private Text careerText;

	[SerializeField]
	private Button backButton;

	public void SetStats(IEnumerable<ScoreData> bests, IEnumerable<ScoreData> career)
	{
		bestsText.text = Lines(bests);
		careerText.text = Lines(career);
	}

	/// <summary>The visible scores, each as its name and its best or total.</summary>
	private static string Lines(IEnumerable<ScoreData> scores)
	{
		List<string> lines = new List<string>();
		foreach (ScoreData score in scores)
		{
			if (score.Visible)
			{
				lines.Add(Localization.Instance.LocalizationModel.GetText(score.LocalisationKey) + " " + score.ScoreToString().WrapInColor("red"));
			}
		}
		return string.Join("\n", lines);
	}

	protected override void OnInitialize()
	{
		backButton.onClick.AddListener(OnTapBack);
	}

	protected override void OnCancelInput()
	{
		OnTapBack();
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
