using UnityEngine;

/// <summary>
/// State of the settings screen opened from the main menu. It shows the settings and leads on to the
/// credits, the cheats, the control-scheme screen and the introduction, or back to the menu.
/// </summary>
public class SettingsState : State
{
	[SerializeField]
	private MenuSettingsUI menuSettingsUI;

	[SerializeField]
	private LevelDataLibrary levelDataLibrary;

	protected override void OnActivate()
	{
		menuSettingsUI.OnExitTapped += OnExitTapped;
		menuSettingsUI.OnCreditsTapped += OnCreditsTapped;
		menuSettingsUI.OnCheatsTapped += OnCheatsTapped;
		menuSettingsUI.OnControlSchemeScreenTapped += OnControlSchemeScreenTapped;
		menuSettingsUI.OnTutorialTapped += OnTutorialTapped;
		menuSettingsUI.OnQuitGameTapped += OnQuitGameTapped;
		menuSettingsUI.SetActive(true);
	}

	protected override void OnDeactivate()
	{
		menuSettingsUI.OnExitTapped -= OnExitTapped;
		menuSettingsUI.OnCreditsTapped -= OnCreditsTapped;
		menuSettingsUI.OnCheatsTapped -= OnCheatsTapped;
		menuSettingsUI.OnControlSchemeScreenTapped -= OnControlSchemeScreenTapped;
		menuSettingsUI.OnTutorialTapped -= OnTutorialTapped;
		menuSettingsUI.OnQuitGameTapped -= OnQuitGameTapped;
		menuSettingsUI.SetActive(false);
	}

	protected override void OnActiveUpdate()
	{
	}

	private void OnExitTapped()
	{
		stateMachine.GotoState<MenuState, MenuState.Data>(new MenuState.Data
		{
			MenuCarSpawnPosition = MenuCar.SpawnPosition.Standing
		});
	}

	private void OnCreditsTapped()
	{
		stateMachine.GotoState<CreditsState>();
	}

	private void OnCheatsTapped()
	{
		stateMachine.GotoState<CheatState>();
	}

	private void OnControlSchemeScreenTapped()
	{
		stateMachine.GotoState<ControlSchemeState>();
	}

	/// <summary>Plays the first-run introduction again, in the single-player level.</summary>
	private void OnTutorialTapped()
	{
		stateMachine.GotoState<LoadLevelState, LoadLevelState.Data>(new LoadLevelState.Data
		{
			LevelName = levelDataLibrary.GetSinglePlayerLevelToLoad(),
			ContinueAction = LoadLevelState.ContinueAction.GotoIntroduction
		});
	}

	private void OnQuitGameTapped()
	{
		Application.Quit();
	}
}
