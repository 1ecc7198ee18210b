/*
 * On activation, starts a coroutine that loads the requested level through LevelManager, which
 * unloads the current one first, and replaces Random with a randomly chosen multiplayer level.
 * Positions searches the new scene before the state switches according to ContinueAction, so
 * positions are already found when the next state activates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads a level, finds its positions, and then continues to where the data says.
/// </summary>
public class LoadLevelState : StateWithData<LoadLevelState.Data>
{
	public enum ContinueAction
	{
		GotoMenu,
		GotoIntroduction,
		GotoMenuWithUnlockablePopup,
		GotoMultiplayerGameplayState
	}

	public class Data : StateData
	{
		public LevelName LevelName;
		public ContinueAction ContinueAction;
	}

	[SerializeField]
	private LevelManager levelManager;

	[SerializeField]
	private LevelDataLibrary levelDataLibrary;

	protected override void OnActivate()
	{
		// Random is resolved here, so LevelManager always receives a real level.
		StartCoroutine(LoadLevel(stateData.LevelName == LevelName.Random ? RandomMultiplayerLevel() : stateData.LevelName));
	}

	protected override void OnDeactivate()
	{
	}

	protected override void OnActiveUpdate()
	{
	}

	private LevelName RandomMultiplayerLevel()
	{
		var levels = new List<LevelName>();
		foreach (LevelDataLibrary.LevelData level in levelDataLibrary.Levels)
		{
			// IsAvailableInMultiplayer needs both the multiplayer flag and an unlocked level.
			if (level.id != LevelName.Random && levelDataLibrary.IsAvailableInMultiplayer(level.id))
			{
				levels.Add(level.id);
			}
		}
		// Needs at least one level that passes the filter.
		return levels.Random();
	}

	private IEnumerator LoadLevel(LevelName level)
	{
		yield return levelManager.LoadLevel(level);
		Positions.Instance.FindPositions();
		Continue();
	}

	private void Continue()
	{
		switch (stateData.ContinueAction)
		{
			case ContinueAction.GotoMenu:
			// Both menu actions lead to the same state and differ only in the popup flag.
			case ContinueAction.GotoMenuWithUnlockablePopup:
				stateMachine.GotoState<MenuState, MenuState.Data>(new MenuState.Data
				{
					MenuCarSpawnPosition = MenuCar.SpawnPosition.Falling,
					ShowUnlockablePopup = stateData.ContinueAction == ContinueAction.GotoMenuWithUnlockablePopup
				});
				break;
			case ContinueAction.GotoIntroduction:
				stateMachine.GotoState<IntroductionState>();
				break;
			case ContinueAction.GotoMultiplayerGameplayState:
				stateMachine.GotoState<MultiplayerGameplayStateMachine>();
				break;
		}
	}
}
