using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end of a timed run: a headline picked at random, the final score, and (before an advertisement)
/// a label asking the player to tap to continue.
/// </summary>
public class GameoverUI : GuiState
{
	public Action OnContinueTapped;

	[SerializeField]
	private Text labelText;

	[SerializeField]
	private Text scoreText;

	[SerializeField]
	private Text continueLabel;

	/// <summary>Covers the screen, so that a tap anywhere continues.</summary>
	[SerializeField]
	private Button continueButton;

	public void SetScore(string score)
	{
		if (scoreText.text == score)
		{
			return;
		}

		scoreText.text = score;
		scoreText.transform.DOKill(true);
		scoreText.transform.DOPunchScale(Vector3.one * 0.2f, 0.3f);
	}

	/// <summary>Picks one of the headline's variants (separated by '~').</summary>
	public void RandomizeLabelText()
	{
		labelText.text = Localization.Instance.LocalizationModel.GetRandomText("gameover-label", '~');
	}

	public void SetContinueLabelActive(bool active)
	{
		continueLabel.gameObject.SetActive(active);
	}

	protected override void OnInitialize()
	{
		continueButton.onClick.AddListener(OnTapContinue);
	}

	protected override void OnActivate()
	{
		continueLabel.text = Localization.Instance.LocalizationModel.GetText("gameover-continue");
	}

	protected override void OnSubmitInput()
	{
		OnTapContinue();
	}

	/// <summary>Only while the continue label shows does a tap continue.</summary>
	private void OnTapContinue()
	{
		if (!continueLabel.gameObject.activeSelf)
		{
			return;
		}

		Audio.PlayButtonSound();
		if (OnContinueTapped != null)
		{
			OnContinueTapped();
		}
	}
}
