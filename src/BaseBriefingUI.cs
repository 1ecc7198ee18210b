/*
 * Base screen for mission briefings and debriefings. While the screen is active it wires the play
 * and next buttons and forwards their clicks to the OnPlayClicked and OnNextClicked delegates.
 * SetupBriefing or SetupDebrief sets the isDebrief flag, which subclasses read when laying out
 * their buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BaseBriefingUI : GuiState
{
    public Action OnPlayClicked;
    public Action OnNextClicked;

    [SerializeField] protected Button playButton;
    [SerializeField] protected Button nextButton;

	[SerializeField] Text playButtonText;
	[SerializeField] Text nextButtonText;

    protected bool isDebrief = false;
	private bool playButtonPressed = false;
	private int amountBeforeRandomPlayButton = 10;

    /// <summary>
    /// Resets the one-shot play guard on every activation. Listeners added here are removed in
    /// OnDeactivate, so activating the screen again does not stack handlers.
    /// </summary>
    protected override void OnActivate()
    {
        playButtonPressed = false;

        playButton.onClick.AddListener(OnBtnPlay);
        nextButton.onClick.AddListener(OnBtnNext);

        nextButtonText.text = Singleton<Localization>.Instance.LocalizationModel.GetText("debrief-next-button");
    }

    protected override void OnDeactivate()
    {
        playButton.onClick.RemoveListener(OnBtnPlay);
        nextButton.onClick.RemoveListener(OnBtnNext);
    }

    public virtual void SetupBriefing()
    {
        isDebrief = false;
        RandomizePlayButtonText();
    }

    public virtual void SetupDebrief()
    {
        isDebrief = true;
    }

    private void RandomizePlayButtonText()
    {
		if (playButton == null)
		{
			return;
		}

		if (playButtonText == null)
		{
			return;
		}

		// Stored count of briefings shown. With a limit of 10, counts 0 to 9 show the fixed label
		// and store count+1. From 10 on, a random label from the localization model is shown and
		// the counter stops growing.
		int hasSeenPlayButton = PlayerData.GetInt(PlayerData.Keys.HAS_SEEN_PLAY_BUTTON, 0);

		if (hasSeenPlayButton < amountBeforeRandomPlayButton)
		{
			PlayerData.SetInt (PlayerData.Keys.HAS_SEEN_PLAY_BUTTON, hasSeenPlayButton + 1);
			playButtonText.text = Singleton<Localization>.Instance.LocalizationModel.GetText("briefing-play-button");
			return;
		}

		playButtonText.text = Singleton<Localization>.Instance.LocalizationModel.GetRandomText("briefing-play-button-random", '~');
    }

    private void OnBtnPlay()
    {
        if (playButtonPressed)
        {
            return;
        }

        playButtonPressed = true;

        if (OnPlayClicked != null)
        {
            OnPlayClicked();
        }
    }

    private void OnBtnNext()
    {

        if (OnNextClicked != null)
        {
            OnNextClicked();
        }
    }
}
