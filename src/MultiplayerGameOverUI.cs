/*
 * Runs the results screen: builds a ranked table with a header row, reveals it row by row from
 * last place to first, then animates progress toward the next car unlock. InstantiateLeaderboard
 * fills leaderboardItems and the combined score. SetWins should follow before activation, because
 * rows read their win count when revealed. While the reveal runs, any button press only sets a
 * skip flag; once it ends, the buttons raise their events. Deactivating saves the combined score
 * as the level's highscore and destroys every row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerGameOverUI : GuiState
{
    public Action OnExitClicked;
    public Action OnSetupClicked;
    public Action OnRetryClicked;
    
    [SerializeField] private MultiplayerScoreInfoUI scoreItemTemplate;
    [SerializeField] private Button exitButton;
    [SerializeField] private Button setupButton;
    [SerializeField] private Button retryButton;
    [SerializeField] private RectTransform newCarIcon;
    [SerializeField] private NextTargetWidgetUI nextTargetWidget;

    /// <summary>
    /// Sum of every row's ScoreToCombine; used for the unlock checks and saved as the level's
    /// multiplayer highscore.
    /// </summary>
    private float combinedScore;

    /// <summary>
    /// Index 0 is always the header row; player rows follow in rank order.
    /// </summary>
    private List<MultiplayerScoreInfoUI> leaderboardItems = new List<MultiplayerScoreInfoUI>();

    /// <summary>
    /// True while RevealRoutine runs; the button handlers check it and request a skip instead of
    /// acting.
    /// </summary>
    private bool animating;
    private bool skippedReveal;
    
    public void InstantiateLeaderboard(List<MultiplayerRankingData> rankData)
    {
        combinedScore = 0;
        scoreItemTemplate.gameObject.SetActive(true);
        MultiplayerScoreInfoUI header = Instantiate(scoreItemTemplate, scoreItemTemplate.transform.parent);
        // Header labels come from the first entry, so rankData must not be empty.
        header.SetHeader(rankData[0].PlayerHeader, rankData[0].ScoreHeader);
        leaderboardItems.Add(header);
        for (int i = 0; i < rankData.Count; i++)
        {
            MultiplayerScoreInfoUI scoreItemUI = Instantiate(scoreItemTemplate, scoreItemTemplate.transform.parent);
            combinedScore += rankData[i].ScoreToCombine;
            // Place is the 1-based rank, so the third entry shows 3.
            scoreItemUI.SetPlayerRow(rankData[i].Player, (i + 1).ToString(), MultiplayerInfo.WrapInPlayerColor(rankData[i].Player, Car.Instance.GetVehicleParent(rankData[i].Player).CarName) + Localization.Instance.LocalizationModel.GetText("multiplayer-gameover-player" + rankData[i].Player), rankData[i].DisplayScoreString);
            leaderboardItems.Add(scoreItemUI);
        }
        scoreItemTemplate.gameObject.SetActive(false);
        PlayerData.ForceWrite();
        newCarIcon.gameObject.SetActive(false);
        nextTargetWidget.Setup(OnProgressTweenComplete, true);
        // Unlock progress adds points left over from earlier runs to this match; for example, 500
        // combined plus 200 left over is checked as 700.
        Car.Instance.WinNextCarIfScoreIsHighEnough(combinedScore + PlayerData.LeftOverPoints);
        Car.Instance.CheckSingleRunScoreCars(combinedScore);
    }

    public void SetWins(int[] playerWins)
    {
        foreach (MultiplayerScoreInfoUI leaderboardScore in leaderboardItems)
        {
            // The header has Player -1 and gets zero wins, which keeps its wins box hidden when
            // revealed.
            if (leaderboardScore.Player != -1)
            {
                leaderboardScore.SetWins(playerWins[leaderboardScore.Player]);
            }
            else
            {
                leaderboardScore.SetWins(0);
            }
        }
    }

    protected override void OnInitialize()
    {
        exitButton.onClick.AddListener(OnExitButtonClicked);
        retryButton.onClick.AddListener(OnRetryButtonClicked);
        setupButton.onClick.AddListener(OnSetupButtonClicked);
    }

    protected override void OnActivate()
    {
        StartCoroutine(RevealRoutine());
    }

    private void OnProgressTweenComplete()
    {
        if (Car.Instance.AnyUnlockable())
        {
            ShowNewCarIcon();
        }
    }

    private void ShowNewCarIcon()
    {
        // Returning when the icon is already shown stops repeated progress callbacks from
        // replaying the punch and sound.
        if (newCarIcon.gameObject.activeSelf)
        {
            return;
        }
        newCarIcon.gameObject.SetActive(true);
        float time = 0.3f;
        newCarIcon.transform.DOKill();
        newCarIcon.transform.localScale = Vector3.one;
        newCarIcon.transform.DOPunchScale(Vector3.one * 0.3f, time, 10, 1).
            OnStart(() => { Singleton<Audio>.Instance.PlayFMOD("UI/NewNotification"); });
    }

    protected override void OnDeactivate()
    {
        Score.Instance.SetMultiplayerHighscore(PlayerData.SelectedLevel, combinedScore);
        nextTargetWidget.Stop();
        RemoveLeaderboard();
        
        // Ends any reveal still running so it cannot continue after the table has been cleared.
        StopAllCoroutines();
    }

    private IEnumerator RevealRoutine()
    {
        animating = true;
        
        skippedReveal = false;
        yield return new WaitForSeconds(0.1f);
        // Counting down to 1 skips the header at index 0 and reveals last place first, ending on
        // the winner, with 0.5 s between rows.
        for (int i = leaderboardItems.Count - 1; i > 0; --i)
        {
            // After a skip, the remaining rows are passed over without sound or waiting.
            if (skippedReveal)
                continue;
            
            Singleton<Audio>.Instance.PlayCoinSound();
            
            leaderboardItems[i].Reveal();
            yield return new WaitForSeconds(0.5f);
        }
        
        // An instant reveal on every row finishes any tween still running and shows the rows a
        // skip passed over.
        for (int i = leaderboardItems.Count - 1; i > 0; --i)
        {
            leaderboardItems[i].Reveal(true);
        }

        nextTargetWidget.StartTween(combinedScore);
        // A skip during the row reveal also jumps the progress bar to its end.
        if (skippedReveal)
        {
            nextTargetWidget.SkipTween();
        }
        
        yield return new WaitForSeconds(0.1f);
        
        animating = false;
    }

    private void OnExitButtonClicked()
    {
		Audio.PlayButtonSound();

        // A press during the reveal only requests a skip, and the same holds for retry and setup;
        // a second press after the reveal acts.
        if (animating)
        {
            skippedReveal = true;
            return;
        }
        
        if (OnExitClicked != null)
            OnExitClicked();
    }

    private void OnRetryButtonClicked()
    {
		Audio.PlayButtonSound();

        if (animating)
        {
            skippedReveal = true;
            return;
        }
        
        if (OnRetryClicked != null)
            OnRetryClicked();
    }
    
    private void OnSetupButtonClicked() {
		Audio.PlayButtonSound();

        if (animating)
        {
            skippedReveal = true;
            return;
        }
        
        if (OnSetupClicked != null)
            OnSetupClicked();
    }

    private void RemoveLeaderboard()
    {
        foreach (MultiplayerScoreInfoUI item in leaderboardItems)
        {
            Destroy(item.gameObject);
        }
        leaderboardItems.Clear();
    }
}
