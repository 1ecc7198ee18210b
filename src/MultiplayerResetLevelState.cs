/*
 * Prepares a multiplayer round. It runs the base reset, resets the current mode, loads all mode
 * assets from Resources the first time and caches them, picks the round's mode, and then spawns
 * one car per player with stunt detection off. The next state is a multiplayer drive that starts a
 * new session.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerResetLevelState : BaseResetLevelState
{
	[SerializeField]
	private MultiplayerGameplayStateMachine gameStateMachine;

	private List<BaseMultiplayerGameMode> gameModes;

	private BaseMultiplayerGameMode previousPartyGameMode;

	protected override void OnActivate()
	{
		base.OnActivate();
		if (gameStateMachine.CurrentGameMode != null)
		{
			gameStateMachine.CurrentGameMode.ResetGame();
		}
		if (gameModes == null)
		{
			gameModes = new List<BaseMultiplayerGameMode>(Resources.LoadAll<BaseMultiplayerGameMode>("MultiplayerGameMode"));
		}
		if (PlayerData.MultiplayerSelectedMode == MultiplayerModeName.Party)
		{
			// In party mode the previous party pick is excluded, so the same mode is not chosen
			// twice in a row.
			List<BaseMultiplayerGameMode> partyModes = gameModes.FindAll((BaseMultiplayerGameMode x) => x.AllowInParty && x != previousPartyGameMode);
			gameStateMachine.CurrentGameMode = EnumerableHelper.Random(partyModes);
			previousPartyGameMode = gameStateMachine.CurrentGameMode;
		}
		else
		{
			// Find returns null when no loaded mode matches the selected one.
			gameStateMachine.CurrentGameMode = gameModes.Find((BaseMultiplayerGameMode x) => x.Mode == PlayerData.MultiplayerSelectedMode);
		}
	}

	protected override void GoToNextState()
	{
		gameStateMachine.GotoState<MultiplayerDriveState, BaseDriveState.Data>(new BaseDriveState.Data
		{
			StartNewSession = true
		});
	}

	protected override void InstantiateCar()
	{
		for (int i = 0; i < PlayerData.PlayerCount; i++)
		{
			car.SpawnCar(i);
			// Stunt detection starts off for every spawned car.
			car.GetVehicleParent(i).StuntDetect.DetectStunts = false;
		}
		car.SetupPlayerMarkers();
	}
}
