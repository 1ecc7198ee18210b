/*
 * Base asset for multiplayer modes. Initialize stores the car manager and finish callback and
 * loads localized ranking headers. Activate and Deactivate check IsActive, so each hook runs once
 * per change of state. FinishGame calls OnFinished and then passes the computed scores to the
 * callback. MultiplayerRankingData holds one player's row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseMultiplayerGameMode : ScriptableObject
{
    public bool IsActive { get; private set; }
    public MultiplayerModeName Mode;
    public int DefaultTimeLimit;
    public bool CustomizableTimeLimit = true;
    public bool AllowMultiplayerLevels = true;
    public bool ShowComboBanking;
    public bool AllowInParty = true;

    [NonSerialized]
    protected Car carManager;

    [NonSerialized]
    private Action<List<MultiplayerRankingData>> onGameModeFinished;

	[NonSerialized]
	protected string rankHeader;
	[NonSerialized]
	protected string playerHeader;
	[NonSerialized]
	protected string scoreHeader;

    public virtual void Initialize(Car carManager, Action<List<MultiplayerRankingData>> onGameModeFinished)
    {
        this.carManager = carManager;
        this.onGameModeFinished = onGameModeFinished;
		rankHeader = Localization.Instance.LocalizationModel.GetText("multiplayer-gameover-header-rank");
		playerHeader = Localization.Instance.LocalizationModel.GetText("multiplayer-gameover-header-player");
		// Builds the key from the lowercase mode, so Baja gives a key ending in "score-baja". Mode
		// must be set before Initialize.
		scoreHeader = Localization.Instance.LocalizationModel.GetText("multiplayer-gameover-header-score-"+Mode.ToString().ToLower());
        // Clears the flag without calling OnDeactivate.
        IsActive = false;
    }

    public void Activate()
    {
        // Repeated calls are ignored, so OnActivate cannot run twice in a row.
        if (IsActive)
            return;

        IsActive = true;
        OnActivate();
    }

    protected abstract void OnActivate();

    public void Deactivate()
    {
        if (!IsActive)
            return;

        IsActive = false;
        OnDeactivate();
    }

    protected abstract void OnDeactivate();
    protected abstract List<MultiplayerRankingData> CalculateEndScores();

    protected virtual void OnFinished()
    {
    }

    public virtual void StartGame()
    {
    }

    public virtual void ResetGame()
    {
    }

    public virtual void StopGame()
    {
    }

    public virtual void UpdateGame()
    {
    }

    public virtual string GetPlayerScore(int playerID)
    {
        return string.Empty;
    }

    public virtual string GetPlayerScoreChange(int playerID, out bool scoreChanged)
    {
        scoreChanged = false;
        return string.Empty;
    }

    public virtual void HandlePlayerCollision(int hittingPlayer, int hitPlayer)
    {
    }

    public virtual void HandleObstacleCollision(int hittingPlayer)
    {
    }

    public void FinishGame()
    {
        OnFinished();

        if (onGameModeFinished != null)
        {
            // Without a callback, scores are never calculated.
            onGameModeFinished(CalculateEndScores());
        }
    }
}

public class MultiplayerRankingData
{
	public string RankHeader;
	public string PlayerHeader;
	public string ScoreHeader;

    public int Player;
    public string DisplayScoreString;
    /// <summary>
    /// Used for ordering, while DisplayScoreString is only shown to players.
    /// </summary>
    public float SortOnScore;

    public float ScoreToCombine;
}
