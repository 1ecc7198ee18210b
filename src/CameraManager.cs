using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the menu camera and the game cameras. Each spawned car gets its own game camera (an instance of the camera
/// prefab following that car), kept in spawn order like the car list of Car, and laid out for split screen. While car
/// focus is on (car selection) the game cameras hold still in front of their car and look at it.
/// </summary>
public class CameraManager : MonoBehaviour
{
	[SerializeField]
	private MenuCameraController menuCamera;

	[SerializeField]
	private CameraController gameCameraPrefab;

	[Tooltip("With two players the screen is split left/right instead of top/bottom"), SerializeField]
	private bool verticalSplit;

	[Header("Car focus")]
	[SerializeField]
	private float focusDistance = 5f;

	[SerializeField]
	private float focusSideOffset = 2f;

	[SerializeField]
	private float focusHeight = 1.5f;

	private readonly List<CameraController> gameCameras = new List<CameraController>();

	private bool carFocus;

	private bool cameraEffectsEnabled;

	public MenuCameraController MenuCamera
	{
		get { return menuCamera; }
	}

	public CameraController PlayerCamera(int player)
	{
		if (player < 0 || player >= gameCameras.Count)
		{
			return null;
		}

		return gameCameras[player];
	}

	public void SpawnGameCamera(VehicleParent vehicle)
	{
		gameCameras.Add(CreateGameCamera(vehicle));
		UpdateCameraRects();
	}

	/// <summary>
	/// Gives the player's camera slot to a new car of that player: the old camera goes and a fresh one follows the car.
	/// </summary>
	public void AssignGameCamera(VehicleParent vehicle)
	{
		int player = vehicle.PlayerID;

		if (player < 0 || player >= gameCameras.Count)
		{
			SpawnGameCamera(vehicle);
			return;
		}

		DestroyCamera(gameCameras[player]);
		gameCameras[player] = CreateGameCamera(vehicle);
		UpdateCameraRects();
	}

	public void DestroyGameCamera(int index)
	{
		if (index < 0 || index >= gameCameras.Count)
		{
			return;
		}

		DestroyCamera(gameCameras[index]);
		gameCameras.RemoveAt(index);
		UpdateCameraRects();
	}

	public void DestroyLastSpawnedGameCamera()
	{
		DestroyGameCamera(gameCameras.Count - 1);
	}

	public void DestroyAllGameCameras()
	{
		foreach (CameraController gameCamera in gameCameras)
		{
			DestroyCamera(gameCamera);
		}

		gameCameras.Clear();
	}

	public void SetGameCameraCarFocus(bool focus)
	{
		if (carFocus == focus)
		{
			return;
		}

		carFocus = focus;

		// Every live camera is focused exactly while carFocus is on, so each one toggles once; a camera that was
		// following its car stays where it is and looks at the car.
		foreach (CameraController gameCamera in gameCameras)
		{
			if (gameCamera != null)
			{
				gameCamera.SetManualStaticCam(gameCamera.transform.position);
			}
		}
	}

	public void SetGameCameraEffectsEnabled(bool enabled)
	{
		cameraEffectsEnabled = enabled;

		foreach (CameraController gameCamera in gameCameras)
		{
			if (gameCamera != null)
			{
				gameCamera.SetCameraEffects(enabled);
			}
		}
	}

	public void SetGameCameraStaticLookAt(bool lookAt)
	{
		foreach (CameraController gameCamera in gameCameras)
		{
			if (gameCamera != null)
			{
				gameCamera.EnableStaticLookAt(lookAt);
			}
		}
	}

	/// <summary>
	/// Shows the car's marker on every other player's camera.
	/// </summary>
	public void AddPlayerMarker(VehicleParent vehicle)
	{
		foreach (CameraController gameCamera in gameCameras)
		{
			if (gameCamera != null && gameCamera != vehicle.CameraController)
			{
				gameCamera.AddPlayerMarker(vehicle);
			}
		}
	}

	private CameraController CreateGameCamera(VehicleParent vehicle)
	{
		CameraController gameCamera = Instantiate(gameCameraPrefab);
		gameCamera.gameObject.name = "Game Camera " + (vehicle.PlayerID + 1);
		gameCamera.Initialize(vehicle, vehicle.PlayerID);
		gameCamera.SetCameraEffects(cameraEffectsEnabled);

		if (carFocus)
		{
			Transform car = vehicle.transform;
			Vector3 focusPosition = car.position + car.forward * focusDistance + car.right * focusSideOffset + Vector3.up * focusHeight;
			gameCamera.SetManualStaticCam(focusPosition);
		}

		return gameCamera;
	}

	private void UpdateCameraRects()
	{
		for (int i = 0; i < gameCameras.Count; i++)
		{
			if (gameCameras[i] != null)
			{
				gameCameras[i].SetCameraRect(verticalSplit, i, gameCameras.Count);
			}
		}
	}

	private static void DestroyCamera(CameraController gameCamera)
	{
		if (gameCamera != null)
		{
			Destroy(gameCamera.gameObject);
		}
	}
}
