/*
 * Drives the match setup screen, where players choose game mode and level, open controls or
 * settings, and start the match. The screen only raises events. The listener changes the selection
 * and pushes the new names, description, preview image and coop highscore back through the
 * setters. Left or right input on the mode or level button and a plain click both reach the same
 * OnModeClicked or OnLevelClicked handler, with a click counted as a step to the right.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MultiplayerSetupUI : GuiState
{
    public Action<MoveDirection> OnModeClicked;
    public Action<MoveDirection> OnLevelClicked;
    public Action OnSettingsClicked;
    public Action OnShowControlsClicked;
    public Action OnSetupDoneClicked;
    public Action OnCancelClicked;

    [SerializeField] private Button levelButton;
    [SerializeField] private Button modeButton;
    [SerializeField] private Button settingsButton;
    [SerializeField] private Button playButton;
    [SerializeField] private Button controlsButton;

    [SerializeField] private Text modeDescriptionLabel;
    [SerializeField] private Text modeNameLabel;
    [SerializeField] private Text levelNameLabel;
    [SerializeField] private RectTransform setupWidget;
    [SerializeField] private Image levelPreviewImage;
    [SerializeField] private Text coopHighscore;

    public void SetCoopHighscore(float score)
    {
        // The formatted score sits on the first line, with the localized caption beneath it.
        coopHighscore.text = NumberFormat.ScoreToString(score) + "\n" + Localization.Instance.LocalizationModel.GetText("score-coop-highscore");
    }

    public void EnableCoopHighscore(bool enable)
    {
        coopHighscore.gameObject.SetActive(enable);
    }

    public void SetLevel(LevelName level, Sprite previewImage)
    {
        // The key is the lowercased enum name appended to levelselect-level-name-, so every level
        // value needs a matching entry.
        levelNameLabel.text    = Localization.Instance.LocalizationModel.GetText("levelselect-level-name-" + level.ToString().ToLower());
        levelPreviewImage.sprite = previewImage;
    }

    public void SetMode(MultiplayerModeName modeName)
    {
		modeNameLabel.text        = Localization.Instance.LocalizationModel.GetText("multiplayer-mode-" + modeName.ToString().ToLower());
        // The name and the description use keys built from the same lowercased mode name, so both
        // entries must exist for every mode.
        modeDescriptionLabel.text = Localization.Instance.LocalizationModel.GetText("multiplayer-description-" + modeName.ToString().ToLower());
    }

    protected override void OnInitialize()
    {
        playButton.onClick.AddListener(OnClickPlayButton);
        controlsButton.onClick.AddListener(OnClickControlsButton);
        settingsButton.onClick.AddListener(OnClickSettingsButton);
        levelButton.onClick.AddListener(OnLevelButton);
        modeButton.onClick.AddListener(OnGameModeButton);
    }

    protected override void OnNavigateInput(MoveDirection direction)
    {
        // Up and down are left to normal navigation between buttons; only left and right change a
        // setting.
        bool horizontal = direction == MoveDirection.Left || direction == MoveDirection.Right;
        if (!horizontal) return;
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        // The navigation sound plays for any horizontal input, even when neither the mode nor the
        // level button is selected.
        Audio.PlayNavigationSound();
        // The currently selected object decides which setting the direction applies to.
        if (selected == modeButton.gameObject)
        {
            if (OnModeClicked != null)
            {
                OnModeClicked(direction);
            }
        }
        else if (selected == levelButton.gameObject)
        {
            if (OnLevelClicked != null)
            {
                OnLevelClicked(direction);
            }
        }
    }

    private void OnClickPlayButton()
    {
        Audio.PlayButtonSound();
        if (OnSetupDoneClicked != null)
            OnSetupDoneClicked();
    }
    
    private void OnClickControlsButton()
    {
        Audio.PlayButtonSound();
        if (OnShowControlsClicked != null)
            OnShowControlsClicked();
    }

    private void OnClickSettingsButton()
    {
        Audio.PlayButtonSound();
        if (OnSettingsClicked != null)
            OnSettingsClicked();
    }

    private void OnGameModeButton()
    {
        Audio.PlayButtonSound();
        if (OnModeClicked != null)
        {
            // A click cycles the mode the same way a press to the right does; the level button
            // below does the same.
            OnModeClicked(MoveDirection.Right);
        }
    }

    private void OnLevelButton()
    {
        Audio.PlayButtonSound();
        if (OnLevelClicked != null)
        {
            OnLevelClicked(MoveDirection.Right);
        }
    }

    protected override void OnCancelInput()
    {
        Audio.PlayButtonSound();
        if (OnCancelClicked != null)
            OnCancelClicked();
    }
}
