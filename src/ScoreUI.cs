/*
 * Runs the post-race results screen. On activation it refreshes the coin and replay buttons,
 * starts a coroutine that counts every score row up from zero, and passes the level's session
 * score to the next-target widget. Rows are the level leaderboard entry followed by the stats
 * entries, each row starting slightly after the one above it. Tapping the score area, pressing
 * cancel, or tapping retry, exit or spin sets skipScoreAnimation. The coroutine then ends on its
 * next frame, writes final values and saves the scores. Deactivation stops the counter sound,
 * unsubscribes from coin updates and stops the widget's sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

public class ScoreUI : GuiState
{
	/// <summary>
	/// Raised after the button sound; the events may have no listeners.
	/// </summary>
	public Action OnRetryClicked;

	public Action OnExitClicked;

	public Action OnSpinClicked;

	[EventRef]
	public string CounterEvent;

	private FMOD.Studio.EventInstance counterEventInstance;

	[SerializeField]
	private Text scoreInfoText;

	[SerializeField]
	private Text highscoreInfoText;

	[SerializeField]
	private Button skipScoreCountButton;

	[SerializeField]
	private Button coinSpinnerButton;

	[SerializeField]
	private Button retryButton;

	[SerializeField]
	private Button exitButton;

	[SerializeField]
	private Button replayButton;

	[SerializeField]
	private Text coinInventory;

	[SerializeField]
	private Text spinPriceText;

	[SerializeField]
	private RectTransform newCarIcon;

	[SerializeField]
	private NextTargetWidgetUI nextTargetWidget;

	private RectTransform replayButtonRectTransform;

	/// <summary>
	/// Reset on each activation; any tap or cancel sets it to end the count-up early.
	/// </summary>
	private bool skipScoreAnimation;

	protected override void OnInitialize()
	{
		skipScoreCountButton.onClick.AddListener(OnTapScoreButton);
		retryButton.onClick.AddListener(OnTapRetry);
		exitButton.onClick.AddListener(OnTapExit);
		coinSpinnerButton.onClick.AddListener(OnTapCoinSpinner);
		replayButton.onClick.AddListener(OnTapReplay);
		replayButtonRectTransform = replayButton.GetComponent<RectTransform>();
	}

	protected override void OnActivate()
	{
		OnCoinsUpdated();
		Coins.OnCoinsUpdated += OnCoinsUpdated;
		// Parks the replay button off to the left by its own width, so it can slide in to x = 0
		// when a recording exists.
		replayButtonRectTransform.anchoredPosition = new Vector2(-replayButtonRectTransform.sizeDelta.x, 0f);
		// Called once to set the current state, then again whenever a replay becomes available.
		OnReplayAvailable();
		Singleton<Replay>.Instance.OnReplayAvailable += OnReplayAvailable;
		counterEventInstance = RuntimeManager.CreateInstance(CounterEvent);
		skipScoreAnimation = false;
		// The icon is hidden first, so ShowNewCarIcon animates it once per activation. The later
		// call from OnProgressTweenComplete does nothing if the icon already shows.
		newCarIcon.gameObject.SetActive(false);
		if (Singleton<Car>.Instance.AnyUnlockable())
		{
			ShowNewCarIcon();
		}
		coinSpinnerButton.gameObject.SetActive(!Singleton<Car>.Instance.AllItemsInSpinnerOwned());
		// Stops any count-up from an earlier activation, so two coroutines never write the same
		// texts.
		StopAllCoroutines();
		StartCoroutine(AnimateScoreRoutine());
		nextTargetWidget.Setup(OnProgressTweenComplete);
		nextTargetWidget.StartTween(Singleton<Score>.Instance.GetLevelLeaderboardData(PlayerData.SelectedLevel).SessionScore);
	}

	private void OnReplayAvailable()
	{
		// Visibility depends only on the platform. Sliding in and being interactable require a
		// recorded run.
		replayButton.gameObject.SetActive(PlatformDependent.AllowReplayRecording);
		if (Singleton<Replay>.Instance.HasRecordedGameplay)
		{
			replayButtonRectTransform.DOKill();
			replayButtonRectTransform.DOAnchorPosX(0f, 1f).SetEase(Ease.OutSine);
		}
		replayButton.interactable = Singleton<Replay>.Instance.HasRecordedGameplay;
	}

	private void OnProgressTweenComplete()
	{
		if (Singleton<Car>.Instance.AnyUnlockable())
		{
			ShowNewCarIcon();
		}
	}

	private void ShowNewCarIcon()
	{
		if (!newCarIcon.gameObject.activeSelf)
		{
			newCarIcon.gameObject.SetActive(true);
			float duration = 0.3f;
			newCarIcon.transform.DOKill();
			newCarIcon.transform.localScale = Vector3.one;
			// Punches the scale by 30% over 0.3s and plays the notification sound as the punch
			// starts.
			newCarIcon.transform.DOPunchScale(Vector3.one * 0.3f, duration, 10, 1f).OnStart(delegate
			{
				Singleton<Audio>.Instance.PlayFMOD("UI/NewNotification", false);
			});
		}
	}

	private IEnumerator AnimateScoreRoutine()
	{
		float percentage = 0f;
		// Each row starts 0.1 later on the shared percentage.
		float scoreRowOffset = 0.1f;
		bool animatingScores = true;
		List<ScoreData> scoresToAnimate = new List<ScoreData>();
		scoresToAnimate.Add(Singleton<Score>.Instance.GetLevelLeaderboardData(PlayerData.SelectedLevel));
		scoresToAnimate.AddRange(Singleton<Score>.Instance.StatsLeaderboardData);
		counterEventInstance.setPitch(0.9f);
		bool counterAudioIsPlaying = false;
		// Rows need distinct localisation keys, because Dictionary.Add throws on a repeat.
		Dictionary<string, string> localizedTexts = new Dictionary<string, string>();
		foreach (ScoreData item in scoresToAnimate)
		{
			string localizedText = Singleton<Localization>.Instance.LocalizationModel.GetText(item.LocalisationKey);
			localizedTexts.Add(item.LocalisationKey, localizedText);
		}
		string newHighscoreText = Singleton<Localization>.Instance.LocalizationModel.GetText("score-highscore");
		while (animatingScores && !skipScoreAnimation)
		{
			string scoreInfo = string.Empty;
			string highscoreInfo = string.Empty;
			int i = 0;
			while (i < scoresToAnimate.Count)
			{
				// Row progress is the percentage minus 0.1 per row index, clamped to 0..1 and
				// passed through MathHelper.Sinerp. At percentage 0.35, row 2 gets 0.15 before
				// that step.
				float rowProgress = MathHelper.Sinerp(0f, 1f, Mathf.Clamp(percentage - scoreRowOffset * i, 0f, 1f));
				ScoreData scoreData = scoresToAnimate[i];
				// The counter sound starts at most once, on the first row with a positive session
				// score.
				if (scoreData.SessionScore > 0f && !counterAudioIsPlaying)
				{
					counterAudioIsPlaying = true;
					counterEventInstance.start();
				}
				// The right column switches to the new-highscore text once a row's progress passes
				// 0.75. Until then it shows the entry's own ScoreToString in red.
				if (rowProgress > 0.75f && scoreData.NewHighscore)
				{
					highscoreInfo += newHighscoreText;
				}
				else
				{
					highscoreInfo += scoreData.ScoreToString().WrapInColor("red");
				}
				scoreInfo = scoreInfo + localizedTexts[scoreData.LocalisationKey] + " " + scoreData.GetScoreAtPercentage(rowProgress).WrapInColor("red");
				if (i < scoresToAnimate.Count - 1)
				{
					scoreInfo += "\n";
					highscoreInfo += "\n";
				}
				i++;
			}
			// Ends once the last row has finished: with 4 rows the limit is 1.4. The percentage
			// grows by 0.5 per second, so that takes about 2.8 seconds.
			if (percentage >= 1f + scoreRowOffset * scoresToAnimate.Count)
			{
				animatingScores = false;
			}
			// Volume starts at 0.3 and falls 0.2 per unit of percentage, reaching 0.1 at 1.0 and
			// 0.02 at 1.4.
			counterEventInstance.setVolume(0.3f - percentage * 0.2f);
			scoreInfoText.text = scoreInfo;
			highscoreInfoText.text = highscoreInfo;
			percentage += Time.deltaTime * 0.5f;
			yield return null;
		}
		// Runs after both a natural finish and a skip, so the texts always end at full values and
		// the scores are saved.
		SetAllScoreData();
	}

	/// <summary>
	/// Same layout as one frame of the count-up, but with full session values and the new-highscore
	/// text shown without any threshold. Ends by saving the scores.
	/// </summary>
	private void SetAllScoreData()
	{
		string scoreInfo = string.Empty;
		string highscoreInfo = string.Empty;
		List<ScoreData> scores = new List<ScoreData>();
		scores.Add(Singleton<Score>.Instance.GetLevelLeaderboardData(PlayerData.SelectedLevel));
		scores.AddRange(Singleton<Score>.Instance.StatsLeaderboardData);
		Dictionary<string, string> localizedTexts = new Dictionary<string, string>();
		foreach (ScoreData item in scores)
		{
			string localizedText = Singleton<Localization>.Instance.LocalizationModel.GetText(item.LocalisationKey);
			localizedTexts.Add(item.LocalisationKey, localizedText);
		}
		string newHighscoreText = Singleton<Localization>.Instance.LocalizationModel.GetText("score-highscore");
		for (int i = 0; i < scores.Count; i++)
		{
			ScoreData scoreData = scores[i];
			if (scoreData.NewHighscore)
			{
				highscoreInfo += newHighscoreText;
			}
			else
			{
				highscoreInfo += scoreData.ScoreToString().WrapInColor("red");
			}
			scoreInfo = scoreInfo + localizedTexts[scoreData.LocalisationKey] + " " + scoreData.CurrentSessionToString().WrapInColor("red");
			if (i < scores.Count - 1)
			{
				scoreInfo += "\n";
				highscoreInfo += "\n";
			}
		}
		scoreInfoText.text = scoreInfo;
		highscoreInfoText.text = highscoreInfo;
		Singleton<Score>.Instance.SaveScores();
	}

	private void OnCoinsUpdated()
	{
		coinInventory.text = NumberFormat.ScoreToString(Coins.Amount);
		UpdateCoinSpinnerButton();
	}

	private void UpdateCoinSpinnerButton()
	{
		// Free-to-play keeps spinning enabled with a plain price. Otherwise the button is enabled
		// only when the player can afford a spin, and the price is greyed out when they can't.
		if (PlatformDependent.FreeToPlay)
		{
			coinSpinnerButton.interactable = true;
			spinPriceText.text = NumberFormat.ScoreToString(Coins.SPIN_PRICE);
			return;
		}
		coinSpinnerButton.interactable = Coins.HasEnough(Coins.SPIN_PRICE);
		if (Coins.HasEnough(Coins.SPIN_PRICE))
		{
			spinPriceText.text = NumberFormat.ScoreToString(Coins.SPIN_PRICE);
		}
		else
		{
			spinPriceText.text = NumberFormat.ScoreToString(Coins.SPIN_PRICE).WrapInColor("#545454FF");
		}
	}

	/// <summary>
	/// Only skips the count-up; unlike the other buttons, it plays no sound.
	/// </summary>
	private void OnTapScoreButton()
	{
		skipScoreAnimation = true;
	}

	private void OnTapRetry()
	{
		skipScoreAnimation = true;
		Audio.PlayButtonSound();
		if (OnRetryClicked != null)
		{
			OnRetryClicked();
		}
	}

	private void OnTapExit()
	{
		skipScoreAnimation = true;
		Audio.PlayButtonSound();
		if (OnExitClicked != null)
		{
			OnExitClicked();
		}
	}

	private void OnTapCoinSpinner()
	{
		skipScoreAnimation = true;
		Audio.PlayButtonSound();
		if (OnSpinClicked != null)
		{
			OnSpinClicked();
		}
	}

	/// <summary>
	/// Opens the replay preview and slides the button back off-screen over 1s.
	/// </summary>
	private void OnTapReplay()
	{
		Singleton<Replay>.Instance.ShowPreviewWindow();
		replayButtonRectTransform.DOKill();
		replayButtonRectTransform.DOAnchorPosX(-replayButtonRectTransform.sizeDelta.x, 1f);
	}

	protected override void OnDeactivate()
	{
		counterEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
		counterEventInstance.release();
		Coins.OnCoinsUpdated -= OnCoinsUpdated;
		Singleton<Replay>.Instance.OnReplayAvailable -= OnReplayAvailable;
		nextTargetWidget.Stop();
	}

	protected override void OnCancelInput()
	{
		skipScoreAnimation = true;
	}
}
