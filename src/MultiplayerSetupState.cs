/*
 * Drives the multiplayer setup screen. Activation subscribes to the setup, settings and controls
 * UI events, loads the mode assets once from Resources and restores the saved mode and level. The
 * mode and level arrows step through enums, skip levels the mode or multiplayer does not allow,
 * and store each choice in PlayerData. Setup done shows the controller applet and loads the chosen
 * level with a continue action into multiplayer gameplay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MultiplayerSetupState : State
{
    [SerializeField]
    private MultiplayerGameplayStateMachine multiplayerGameplayStateMachine;
    [SerializeField]
    private GameStateMachine gameStateMachine;

    [SerializeField]
    private MultiplayerSetupUI setupUI;
    [SerializeField]
    private MultiplayerSettingsUI settingsUI;
    [SerializeField]
    private SwitchControlGuideUI controlsUI;

    [SerializeField]
    private DetectInput detectInput;

    [SerializeField]
    private LevelDataLibrary levelDataLibrary;

    private List<BaseMultiplayerGameMode> gameModes;
    /// <summary>
    /// Matches PlayerData.SelectedLevel after SetLevel, and OnLevelClicked steps from it.
    /// </summary>
    private LevelName currentlySelected;

    protected override void OnActivate()
    {
        setupUI.OnLevelClicked += OnLevelClicked;
        setupUI.OnModeClicked += OnModeClicked;
        setupUI.OnSetupDoneClicked += OnSetupDoneClicked;
        setupUI.OnShowControlsClicked += OnShowControlsClicked;
        setupUI.OnSettingsClicked += OnSettingsClicked;
        setupUI.OnCancelClicked += OnBackClicked;
        controlsUI.OnClose += OnCloseControlUI;
        settingsUI.OnExitTapped += OnCloseSettingsUI;

        if (gameModes == null)
        {
            // Loaded on first activation and kept for later ones.
            gameModes = new List<BaseMultiplayerGameMode>(Resources.LoadAll<BaseMultiplayerGameMode>("MultiplayerGameMode"));
        }

        // SetGameMode may already step the level away for Baja. SetLevel then reads
        // PlayerData.SelectedLevel again so the UI shows the result.
        SetGameMode(PlayerData.MultiplayerSelectedMode);
        SetLevel(PlayerData.SelectedLevel);

        // Win counts start again each time this screen opens.
        multiplayerGameplayStateMachine.ResetWins();

        setupUI.SetActive(true);
    }

    private void OnSettingsClicked()
    {
        if (!settingsUI.IsActive)
        {
            setupUI.SetActive(false);
            settingsUI.SetActive(true);
        }
    }

    private void OnCloseSettingsUI()
    {
        settingsUI.SetActive(false);
        setupUI.SetActive(true);
    }

    private void OnCloseControlUI()
    {
        setupUI.SetActive(true);
    }

    private void OnShowControlsClicked()
    {
        if (!controlsUI.IsActive)
        {
            controlsUI.SetActive(true);
            setupUI.SetActive(false);
        }
    }

    private void OnBackClicked()
    {
        // Back is ignored while the controls guide is open.
        if (!controlsUI.IsActive)
        {
            gameStateMachine.GotoState<MultiplayerCarSelectionState>();
        }
    }

    private void OnModeClicked(MoveDirection direction)
    {
        MultiplayerModeName nextMode = PlayerData.MultiplayerSelectedMode;
        if (direction == MoveDirection.Right)
        {
            nextMode = nextMode.Next();
        }
        else
        {
            nextMode = nextMode.Previous();
        }

        SetGameMode(nextMode);
    }

    private void OnLevelClicked(MoveDirection moveDir)
    {
        LevelName nextLevel = currentlySelected;

        if (moveDir == MoveDirection.Right)
        {
            nextLevel = nextLevel.Next();
        }
        else
        {
            nextLevel = nextLevel.Previous();
        }

        currentlySelected = nextLevel;

		// Assumes a mode asset exists for the selected mode; Find returns null otherwise.
		BaseMultiplayerGameMode currentMode = gameModes.Find(x => x.Mode == PlayerData.MultiplayerSelectedMode);
        bool multiplayerOnly = levelDataLibrary.IsMultiplayerOnly(nextLevel);
		bool availableInMultiplayer = levelDataLibrary.IsAvailableInMultiplayer(nextLevel);

        // Each rejected level calls this again to take one more step in the same direction.
        // Multiplayer-only levels are skipped for modes that disallow them.
        if (!currentMode.AllowMultiplayerLevels && multiplayerOnly)
        {
            OnLevelClicked(moveDir);
        }
        else if (availableInMultiplayer || nextLevel == LevelName.Random)
        {
            SetLevel(nextLevel);
        }
        else
        {
            OnLevelClicked(moveDir);
        }
    }

    private void SetLevel(LevelName level)
    {
        PlayerData.SelectedLevel = level;
        setupUI.SetLevel(level, levelDataLibrary.GetImage(level));
        currentlySelected = level;

        // For multiplayer-only levels, the co-op highscore label keeps its previous value.
        if (!levelDataLibrary.IsMultiplayerOnly(level))
        {
			setupUI.SetCoopHighscore(Score.Instance.GetMultiplayerHighscore(level));
        }
    }

    private void SetGameMode(MultiplayerModeName mode)
    {
        PlayerData.MultiplayerSelectedMode = mode;
        setupUI.SetMode(mode);

        BaseMultiplayerGameMode currentMode = gameModes.Find(x => { return x.Mode == PlayerData.MultiplayerSelectedMode; });
        // Changing mode replaces any custom time limit with the new mode's default.
        PlayerData.MultiplayerTimeLimit = currentMode.DefaultTimeLimit;
        settingsUI.SetTimeLimitLabel(PlayerData.MultiplayerTimeLimit);
        settingsUI.EnableTimeLimit(currentMode.CustomizableTimeLimit);

        setupUI.EnableCoopHighscore(mode == MultiplayerModeName.ScoreAttack);
        // Baja steps left off a multiplayer-only level, whatever its AllowMultiplayerLevels
        // setting.
        if (mode == MultiplayerModeName.Baja && levelDataLibrary.IsMultiplayerOnly(PlayerData.SelectedLevel))
        {
            OnLevelClicked(MoveDirection.Left);
        }
    }

    private void OnSetupDoneClicked()
    {
        detectInput.ShowControllerApplet(PlayerData.PlayerCount);
        LoadLevel();
    }

    private void LoadLevel()
    {
        LoadLevelState.Data loadData = new LoadLevelState.Data();
        loadData.LevelName = PlayerData.SelectedLevel;
        // After loading, play continues straight into the multiplayer gameplay state.
        loadData.ContinueAction = LoadLevelState.ContinueAction.GotoMultiplayerGameplayState;

        stateMachine.GotoState<LoadLevelState, LoadLevelState.Data>(loadData);
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
        // Hides all three panels, whichever one was open.
        setupUI.SetActive(false);
        settingsUI.SetActive(false);
        controlsUI.SetActive(false);

        setupUI.OnLevelClicked -= OnLevelClicked;
        setupUI.OnModeClicked -= OnModeClicked;
        setupUI.OnSetupDoneClicked -= OnSetupDoneClicked;
        setupUI.OnShowControlsClicked -= OnShowControlsClicked;
        setupUI.OnSettingsClicked -= OnSettingsClicked;
        setupUI.OnCancelClicked -= OnBackClicked;
        controlsUI.OnClose -= OnCloseControlUI;
        settingsUI.OnExitTapped -= OnCloseSettingsUI;
    }
}
