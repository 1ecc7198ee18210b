/*
 * Pauses play by setting timeScale to 0, muting the engine and pausing the replay, and
 * OnDeactivate undoes all three. Exit and reset return to the drive state without a new session.
 * Reset also respawns the player's vehicle in single player, or every active car otherwise.
 * Restart goes to the reset-level state and menu loads the single-player level. Controls swaps the
 * pause UI for the controls guide, and closing the guide brings the pause UI back.
 */
using UnityEngine;

public class PauseState : State
{
	[SerializeField]
	private GameStateMachine gameStateMachine;

	[SerializeField]
	private Car car;

	[SerializeField]
	private Replay replay;

	[SerializeField]
	private GameSettingsUI pauseUI;

	[SerializeField]
	private SwitchControlGuideUI controlsUI;

	[SerializeField]
	private LevelDataLibrary levelDataLibrary;

	protected override void OnActivate()
	{
		// Stops scaled time; every path out of this state restores 1 in OnDeactivate.
		Time.timeScale = 0f;
		Singleton<Audio>.Instance.MuteCarEngine(true);
		replay.PauseRecording();
		pauseUI.SetActive(true);
		pauseUI.OnTapReset += OnTapReset;
		pauseUI.OnExitTapped += OnExitTapped;
		pauseUI.OnTapMenu += OnTapMenu;
		pauseUI.OnTapRestart += OnTapRestart;
		pauseUI.OnTapControls += OnTapControls;
		controlsUI.OnClose += OnCloseControls;
	}

	protected override void OnDeactivate()
	{
		Time.timeScale = 1f;
		Singleton<Audio>.Instance.MuteCarEngine(false);
		replay.ResumeRecording();
		pauseUI.SetActive(false);
		pauseUI.OnTapReset -= OnTapReset;
		pauseUI.OnExitTapped -= OnExitTapped;
		pauseUI.OnTapMenu -= OnTapMenu;
		pauseUI.OnTapRestart -= OnTapRestart;
		pauseUI.OnTapControls -= OnTapControls;
		controlsUI.OnClose -= OnCloseControls;
	}

	protected override void OnActiveUpdate()
	{
	}

	private void OnCloseControls()
	{
		pauseUI.SetActive(true);
	}

	private void OnExitTapped()
	{
		// StartNewSession false makes the drive state resume rather than restart the session.
		stateMachine.GotoState<BaseDriveState, BaseDriveState.Data>(new BaseDriveState.Data
		{
			StartNewSession = false
		});
	}

	private void OnTapMenu()
	{
		LoadLevelState.Data data = new LoadLevelState.Data();
		data.LevelName = levelDataLibrary.GetSinglePlayerLevelToLoad();
		data.ContinueAction = LoadLevelState.ContinueAction.GotoMenu;
		gameStateMachine.GotoState<LoadLevelState, LoadLevelState.Data>(data);
	}

	private void OnTapRestart()
	{
		stateMachine.GotoState<BaseResetLevelState>();
	}

	private void OnTapReset()
	{
		// The state change is requested before respawning the cars.
		stateMachine.GotoState<BaseDriveState, BaseDriveState.Data>(new BaseDriveState.Data
		{
			StartNewSession = false
		});
		if (car.Singleplayer)
		{
			int vehicleIndex = car.GetVehicleIndex(car.GetVehicleParent());
			car.RespawnCar(vehicleIndex);
		}
		else
		{
			// Respawns indices 0 through ActiveCarCount - 1.
			for (int i = 0; i < car.ActiveCarCount; i++)
			{
				car.RespawnCar(i);
			}
		}
	}

	private void OnTapControls()
	{
		// Only swaps panels when the guide is not already open.
		if (!controlsUI.IsActive)
		{
			controlsUI.SetActive(true);
			pauseUI.SetActive(false);
		}
	}
}
