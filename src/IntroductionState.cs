/*
 * Spawns a falling menu car the player can control, gives it and the UI to the scene's
 * Introduction, and waits for OnComplete, then destroys the car, records completion and goes to
 * the menu.
 */
using UnityEngine;

/// <summary>
/// The first run's introduction: the player learns to spin, flip and land a falling car, then reaches the menu.
/// </summary>
public class IntroductionState : State
{
	[SerializeField]
	private IntroductionUI introductionUI;

	[SerializeField]
	private CameraManager cameraManager;

	private Introduction introduction;
	private MenuCar menuCar;

	protected override void OnActivate()
	{
		menuCar = MenuCar.InstantiateMenuCar(MenuCar.SpawnPosition.Falling);
		menuCar.VehicleParent.SetMenuCameraReference(cameraManager.MenuCamera);
		menuCar.VehicleParent.CanControl = true;
		// The menu camera is off during the introduction; OnDeactivate switches it back on.
		cameraManager.MenuCamera.SetCameraEnabled(false);
		introductionUI.SetActive(true);
		introduction = FindObjectOfType<Introduction>();
		introduction.OnComplete += OnIntroductionComplete;
		introduction.Initialize(menuCar, introductionUI);
	}

	protected override void OnDeactivate()
	{
		introduction.OnComplete -= OnIntroductionComplete;
		introductionUI.SetActive(false);
		cameraManager.MenuCamera.SetCameraEnabled(true);
	}

	protected override void OnActiveUpdate()
	{
	}

	private void OnIntroductionComplete()
	{
		// Removed here as well as in OnDeactivate; removing a handler that is no longer attached
		// does nothing.
		introduction.OnComplete -= OnIntroductionComplete;
		introduction.Deinitialize();
		Destroy(menuCar.gameObject);
		// Recorded before the state switch, so leaving for the menu counts the introduction as
		// done.
		PlayerData.HasCompletedIntroduction = true;
		stateMachine.GotoState<MenuState, MenuState.Data>(new MenuState.Data
		{
			MenuCarSpawnPosition = MenuCar.SpawnPosition.Falling
		});
	}
}
