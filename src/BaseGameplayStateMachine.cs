using UnityEngine;

/// <summary>
/// The state machine that handles gameplay after the entry state. Based on rules in the level the state machine may differ
/// from level to level. This is the base class, so it handles the basics.
/// </summary>
public class BaseGameplayStateMachine : StateMachine
{
	[SerializeField]
	private Car vehicleSpawner;

	[SerializeField]
	private CameraManager cameraManager;

	protected override void OnActivate()
	{
		SpecialEvent.CheckDates();

		cameraManager.MenuCamera.SetCameraEnabled(false);

		GotoState<BaseResetLevelState>();

		PlayerData.AllowAutomaticWrite = false;

	}

	protected override void OnDeactivate()
	{
		base.OnDeactivate();

		SpecialEvent.CheckDates();

		Level.Instance.ResetLevel();
		ArenaEffectsManager.Instance.ColorController.StartColorCycle();

		vehicleSpawner.RemoveVehicles();
		cameraManager.MenuCamera.SetCameraEnabled(true);
		cameraManager.MenuCamera.MoveMenuCameraToPosition(Positions.CameraMenuCar, false);
	}

	protected override void OnActiveUpdate()
	{
	}
}
