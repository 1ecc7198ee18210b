using System;
using System.Collections;
using Rewired;
using UnityEngine;

/// <summary>
/// Car-selection controller. While active it shows each participating player's car (a game car with its own camera,
/// through Car.SpawnCar) and reads that player's input: left/right browses the cars (or, in a customization mode, the
/// items of that category), up/down steps the customization category, submit gets ready on a car the player may take
/// and cancel takes the ready back. The selection states listen to its events and do the rest.
/// </summary>
public class VehicleSelection : MonoBehaviour
{
	public enum SelectionMode
	{
		Singleplayer,
		Multiplayer
	}

	// Action ids as the menus use them (GuiState), and the menus' navigation axes.
	private const int SubmitAction = 9;
	private const int CancelAction = 10;
	private const string HorizontalAction = "UIHorizontal";
	private const string VerticalAction = "UIVertical";

	[Tooltip("Seconds after activation before input is read, so the press that opened the selection is not taken as a choice"), SerializeField]
	private float inputDelay = 0.2f;

	[Tooltip("Seconds the exit takes before CallForDeactivate's callback runs"), SerializeField]
	private float deactivateDuration = 0.5f;

	[Tooltip("Upward speed given to a car when it is punched"), SerializeField]
	private float punchVelocity = 3f;

	public event Action<int, bool> PlayerReadyChangedEvent;
	public event Action<int, int> PlayerVehicleSelectionChangedEvent;
	public event Action<int, int> PlayerVehicleCustomizationChangedEvent;
	public event Action<CustomizationCategory> PlayerCustomizationModeChangedEvent;
	public event Action<int> PlayerCustomizationModeChangeEvent;

	/// <summary>
	/// What left/right browses: the cars (Car) or the items of one customization category.
	/// </summary>
	public CustomizationCategory CustomizationCategory { get; private set; }

	private SelectionMode mode;
	private bool active;
	private bool deactivating;
	private bool upgrading;
	private float activeTime;
	private bool[] playersReady = new bool[0];
	private VehicleParent[] vehicles = new VehicleParent[0];
	private Coroutine deactivateRoutine;

	public void Initialize()
	{
		DontDestroyOnLoad(gameObject);
		ResetSelection();
	}

	public void Activate(SelectionMode selectionMode)
	{
		ResetSelection();

		mode = selectionMode;
		int playerCount = selectionMode == SelectionMode.Multiplayer ? Mathf.Clamp(PlayerData.PlayerCount, 1, 4) : 1;
		playersReady = new bool[playerCount];
		vehicles = new VehicleParent[playerCount];

		Car car = Singleton<Car>.Instance;

		for (int player = 0; player < playerCount; player++)
		{
			car.SpawnCar(player);
			vehicles[player] = car.GetVehicleParent(player);

			if (vehicles[player] != null)
			{
				vehicles[player].StuntDetect.DetectStunts = false;
			}
		}

		active = true;

		for (int player = 0; player < playerCount; player++)
		{
			RaiseVehicleSelectionChanged(player, car.GetCarIndexForPlayer(player));
		}
	}

	/// <summary>
	/// Stops reading input. The shown cars and their cameras belong to Car and CameraManager, which the callers clear.
	/// </summary>
	public void Deactivate()
	{
		ResetSelection();
	}

	/// <summary>
	/// Sends the cars off (a punch), waits for the exit to play, deactivates and then calls onDone.
	/// </summary>
	public void CallForDeactivate(Action onDone)
	{
		if (!active)
		{
			if (onDone != null)
			{
				onDone();
			}
			return;
		}

		if (deactivating)
		{
			return;
		}

		deactivating = true;
		deactivateRoutine = StartCoroutine(DeactivateRoutine(onDone));
	}

	public void SetCustomizationMode(CustomizationCategory category)
	{
		CustomizationCategory = category;

		if (PlayerCustomizationModeChangedEvent != null)
		{
			PlayerCustomizationModeChangedEvent(category);
		}
	}

	/// <summary>
	/// While upgrading, the upgrade window has the input; browsing and getting ready wait.
	/// </summary>
	public void SetUpgradeMode(bool enabled)
	{
		upgrading = enabled;
	}

	/// <summary>
	/// Steps the player's car to the next (direction &gt; 0) or previous unlocked item of the current category;
	/// while the cars are browsed (the screen's arrows) it steps to the next or previous car.
	/// </summary>
	public void ChangeCustomization(int player, int direction)
	{
		if (direction == 0)
		{
			return;
		}

		if (CustomizationCategory == CustomizationCategory.Car)
		{
			if (active && !deactivating && !upgrading)
			{
				ChangeCar(player, direction > 0 ? 1 : -1);
			}
			return;
		}

		VehicleParent vehicle = GetVehicle(player);
		if (vehicle == null)
		{
			return;
		}

		Car car = Singleton<Car>.Instance;
		vehicle.VehicleChanger.IncrementCarCustomizationTo(CustomizationCategory, direction > 0 ? 1 : -1);
		Punch(vehicle);

		// Read back what the changer stored for this player.
		string customizationId = car.GetCarCustomizationId(vehicle.PlayerID, car.SingleplayerSelectedCarId, CustomizationCategory);
		int customizationIndex = car.CarCustomizationsLibrary.GetIndexFromId(CustomizationCategory, customizationId);

		if (PlayerVehicleCustomizationChangedEvent != null)
		{
			PlayerVehicleCustomizationChangedEvent(player, customizationIndex);
		}
	}

	/// <summary>
	/// Makes the shown cars hop.
	/// </summary>
	public void PunchCar()
	{
		foreach (VehicleParent vehicle in vehicles)
		{
			Punch(vehicle);
		}
	}

	private void Update()
	{
		if (!active || deactivating)
		{
			return;
		}

		activeTime += Time.unscaledDeltaTime;

		if (activeTime < inputDelay || !ReInput.isReady)
		{
			return;
		}

		for (int player = 0; player < playersReady.Length; player++)
		{
			Player rewiredPlayer = ReInput.players.GetPlayer(player);

			if (rewiredPlayer != null)
			{
				HandlePlayerInput(player, rewiredPlayer);
			}

			// A choice may have ended the selection.
			if (!active || deactivating)
			{
				return;
			}
		}
	}

	private void HandlePlayerInput(int player, Player rewiredPlayer)
	{
		if (playersReady[player])
		{
			if (rewiredPlayer.GetButtonDown(CancelAction))
			{
				SetPlayerReady(player, false);
			}
			return;
		}

		if (upgrading)
		{
			return;
		}

		int horizontal = ButtonDirection(rewiredPlayer, HorizontalAction);

		if (CustomizationCategory != CustomizationCategory.Car)
		{
			if (horizontal != 0)
			{
				ChangeCustomization(player, horizontal);
			}

			// Up goes to the previous category, down to the next.
			int vertical = ButtonDirection(rewiredPlayer, VerticalAction);
			if (vertical != 0 && PlayerCustomizationModeChangeEvent != null)
			{
				PlayerCustomizationModeChangeEvent(-vertical);
			}
			return;
		}

		if (horizontal != 0)
		{
			ChangeCar(player, horizontal);
		}

		if (rewiredPlayer.GetButtonDown(SubmitAction))
		{
			TrySetReady(player);
		}
	}

	private void ChangeCar(int player, int direction)
	{
		Car car = Singleton<Car>.Instance;
		int carCount = car.TotalCarCount;

		if (carCount <= 0)
		{
			return;
		}

		int carIndex = car.GetCarIndexForPlayer(player) + direction;
		carIndex = ((carIndex % carCount) + carCount) % carCount;
		car.SetCarIndexForPlayer(player, carIndex);

		VehicleParent vehicle = GetVehicle(player);
		if (vehicle != null)
		{
			vehicle.VehicleChanger.SetCarModel(car.GetCarId(carIndex));
			Punch(vehicle);
		}

		PlaySound(SpecialEvent.Christmas ? "UI/JingleBells" : "UI/ChangeCar", false);
		RaiseVehicleSelectionChanged(player, carIndex);
	}

	private void TrySetReady(int player)
	{
		Car car = Singleton<Car>.Instance;
		int carIndex = car.GetCarIndexForPlayer(player);

		// Alone a won car may be picked (it gets unlocked); together only unlocked cars take part.
		bool allowed = mode == SelectionMode.Multiplayer ? car.IsCarUnlocked(carIndex) : car.IsCarAvailable(carIndex);
		if (!allowed)
		{
			return;
		}

		PlaySound("UI/SelectCar", true);
		SetPlayerReady(player, true);
	}

	private void SetPlayerReady(int player, bool ready)
	{
		playersReady[player] = ready;

		if (PlayerReadyChangedEvent != null)
		{
			PlayerReadyChangedEvent(player, ready);
		}
	}

	private void RaiseVehicleSelectionChanged(int player, int carIndex)
	{
		if (PlayerVehicleSelectionChangedEvent != null)
		{
			PlayerVehicleSelectionChangedEvent(player, carIndex);
		}
	}

	private IEnumerator DeactivateRoutine(Action onDone)
	{
		PunchCar();

		yield return new WaitForSeconds(deactivateDuration);

		deactivateRoutine = null;
		Deactivate();

		if (onDone != null)
		{
			onDone();
		}
	}

	private void ResetSelection()
	{
		if (deactivateRoutine != null)
		{
			StopCoroutine(deactivateRoutine);
			deactivateRoutine = null;
		}

		active = false;
		deactivating = false;
		upgrading = false;
		activeTime = 0f;
		CustomizationCategory = CustomizationCategory.Car;
		playersReady = new bool[0];
		vehicles = new VehicleParent[0];
	}

	private VehicleParent GetVehicle(int player)
	{
		if (player < 0 || player >= vehicles.Length)
		{
			return null;
		}

		return vehicles[player];
	}

	private void Punch(VehicleParent vehicle)
	{
		if (vehicle != null && vehicle.rb != null)
		{
			vehicle.rb.AddForce(Vector3.up * punchVelocity, ForceMode.VelocityChange);
		}
	}

	private static int ButtonDirection(Player rewiredPlayer, string axisAction)
	{
		if (rewiredPlayer.GetButtonDown(axisAction))
		{
			return 1;
		}

		if (rewiredPlayer.GetNegativeButtonDown(axisAction))
		{
			return -1;
		}

		return 0;
	}

	private static void PlaySound(string eventName, bool uiSound)
	{
		Audio audio = Singleton<Audio>.Instance;

		if (audio != null)
		{
			audio.PlayFMOD(eventName, uiSound);
		}
	}
}
