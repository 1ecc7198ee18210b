/*
 * Shows multiplayer results. On activation it fixes the camera, removes car control, fills the
 * leaderboard from the ranking data passed with the state, shows wins and reveals the UI 1.5
 * seconds later. Exit reloads the single-player level and goes to the menu, adding the unlockable
 * popup when anything is unlockable. Setup goes to multiplayer setup. Retry reloads through
 * LoadLevelState for a Random level and otherwise resets the level in place.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerGameOverState : StateWithData<MultiplayerGameOverState.Data>
{
	public class Data : StateData
	{
		public List<MultiplayerRankingData> RankInfo;
	}

	[SerializeField]
	private MultiplayerGameplayStateMachine multiplayerGameStateMachine;

	[SerializeField]
	private LevelDataLibrary levelDataLibrary;

	[SerializeField]
	private GameStateMachine gameStateMachine;

	[SerializeField]
	private MultiplayerGameOverUI multiplayerGameOverUI;

	[SerializeField]
	private CameraManager cameraManager;

	[SerializeField]
	private Car carManager;

	protected override void OnActivate()
	{
		cameraManager.SetGameCameraStaticLookAt(true);
		carManager.SetControl(false);
		// stateData must carry RankInfo before activation.
		multiplayerGameOverUI.InstantiateLeaderboard(stateData.RankInfo);
		multiplayerGameOverUI.SetWins(multiplayerGameStateMachine.GetWins());
		multiplayerGameOverUI.OnExitClicked += OnExitClicked;
		multiplayerGameOverUI.OnRetryClicked += OnRetryClicked;
		multiplayerGameOverUI.OnSetupClicked += OnSetupClicked;
		// The reveal is scheduled through CoroutineHelper with a 1.5-second delay.
		CoroutineHelper.Delay(delegate
		{
			multiplayerGameOverUI.SetActive(true);
		}, 1.5f);
	}

	protected override void OnActiveUpdate()
	{
	}

	protected override void OnDeactivate()
	{
		multiplayerGameOverUI.OnExitClicked -= OnExitClicked;
		multiplayerGameOverUI.OnRetryClicked -= OnRetryClicked;
		multiplayerGameOverUI.OnSetupClicked -= OnSetupClicked;
		multiplayerGameOverUI.SetActive(false);
	}

	private void OnExitClicked()
	{
		LoadLevelState.Data data = new LoadLevelState.Data();
		data.LevelName = levelDataLibrary.GetSinglePlayerLevelToLoad();
		data.ContinueAction = !Singleton<Car>.Instance.AnyUnlockable() ? LoadLevelState.ContinueAction.GotoMenu : LoadLevelState.ContinueAction.GotoMenuWithUnlockablePopup;
		gameStateMachine.GotoState<LoadLevelState, LoadLevelState.Data>(data);
	}

	private void OnSetupClicked()
	{
		gameStateMachine.GotoState<MultiplayerSetupState>();
	}

	private void OnRetryClicked()
	{
		// A Random selection goes through LoadLevelState into multiplayer gameplay; any other
		// level is reset through this state's own machine.
		if (PlayerData.SelectedLevel == LevelName.Random)
		{
			LoadLevelState.Data data = new LoadLevelState.Data();
			data.LevelName = PlayerData.SelectedLevel;
			data.ContinueAction = LoadLevelState.ContinueAction.GotoMultiplayerGameplayState;
			gameStateMachine.GotoState<LoadLevelState, LoadLevelState.Data>(data);
		}
		else
		{
			stateMachine.GotoState<MultiplayerResetLevelState>();
		}
	}
}
