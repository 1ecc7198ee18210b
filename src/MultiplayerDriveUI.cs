/*
 * Shows the in-match overlay: a shared time and mode banner, plus one score, combo and boost panel
 * per player. CreatePlayerUI clones the hidden panel template into the container whose PlayerId
 * matches each player index, using the two-player layout only for exactly two players. The update
 * methods index the resulting array by player number. Callers push score data through UpdateInfo
 * and time strings through UpdateTimeRemainingText; the panels read boost and reset timers
 * themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class MultiplayerDriveUI : GuiState
{
    [SerializeField] private Text              timeRemainingLabel;
    [SerializeField] private Text              gameModeLabel;
    [SerializeField] private MultiplayerPlayerUI playerUITemplate;
    [SerializeField] private GameObject        twoPlayer;
    [SerializeField] private GameObject        fourPlayer;
    private MultiplayerPlayerUI[]              playerInterfaces;

    public void CreatePlayerUI(int amount)
    {
        playerInterfaces = new MultiplayerPlayerUI[amount];
        bool   twoPlayerCase = (amount == 2);
        var    playerParent  = twoPlayerCase ? twoPlayer : fourPlayer;
        twoPlayer.SetActive(twoPlayerCase);
        fourPlayer.SetActive(!twoPlayerCase);
        var playerContainers = new List<MultiplayerPlayerUIContainer>(playerParent.GetComponentsInChildren<MultiplayerPlayerUIContainer>(true));
        playerUITemplate.gameObject.SetActive(true);
        for (int i = 0; i < playerInterfaces.Length; i++)
        {
            var container = playerContainers.Find(x => x.PlayerId == i);
            playerInterfaces[i] = Instantiate(playerUITemplate, container.transform);
            // Initialize binds the panel to that player's vehicle, which the panel's own Update
            // then reads every frame.
            playerInterfaces[i].Initialize(i);
        }
        playerUITemplate.gameObject.SetActive(false);
    }

    public void DestroyPlayerUI()
    {
        for (int i = 0; i < playerInterfaces.Length; i++)
        {
            Destroy(playerInterfaces[i].gameObject);
        }
    }

    public void SetTimeLabelVisible(bool visible)
    {
        // Toggling the parent hides any backing around the time text along with it.
        timeRemainingLabel.transform.parent.gameObject.SetActive(visible);
    }

    public void UpdatePlayerComboCooldown(int player, int secondsRemaining)
    {
        // A negative value clears the combo meter; zero or more sets the countdown.
        playerInterfaces[player].SetCombo(secondsRemaining);
    }

    public void UpdateInfo(MultiplayerData data)
    {
        // The flag is cleared here so each score change shows its floating delta once, while the
        // total is rewritten on every call.
        if (data.ScoreChanged)
        {
            data.ScoreChanged = false;
            playerInterfaces[data.PlayerID].SetScoreChange(data.ScoreChange);
        }
        playerInterfaces[data.PlayerID].SetScore(data.GameModeScore);
    }

    public void UpdateTimeRemainingText(string remainingTime)
    {
        timeRemainingLabel.text = remainingTime;
    }

    public void SetGameModeLabelVisible(bool visible, MultiplayerModeName mode)
    {
        gameModeLabel.transform.parent.gameObject.SetActive(visible);
        // The key is the lowercased enum name appended to multiplayer-mode-, so every mode value
        // needs a matching localization entry.
        gameModeLabel.text = Localization.Instance.LocalizationModel.GetText("multiplayer-mode-" + mode.ToString().ToLower());
    }
}
