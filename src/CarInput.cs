using System;
using Rewired;
using UnityEngine;

/// <summary>
/// Drives the car from its player's Rewired input. While the car may be controlled it hands throttle, brake, steering,
/// handbrake, boost and the air rotations to the VehicleParent every frame, steadies the car in the air while the
/// stabilize button is held and resets it once the reset button has been held long enough. The start button is
/// reported to whoever listens (pause).
/// </summary>
[RequireComponent(typeof(VehicleParent))]
public class CarInput : MonoBehaviour
{
	private const string AccelerateAction = "Accelerate";
	private const string BrakeAction = "Brake";
	private const string SteerAction = "Steer";
	private const string HandbrakeAction = "Handbrake";
	private const string BoostAction = "Boost";
	private const string FlipAction = "Flip";
	private const string SpinAction = "Spin";
	private const string RollAction = "Roll";
	private const string StabilizeAction = "Stabilize";
	private const string ResetAction = "Reset";
	private const string StartAction = "Start";
	private const string NextCarAction = "NextCar";
	private const string PreviousCarAction = "PreviousCar";

	[Tooltip("Seconds the reset button must be held before the car is reset"), SerializeField]
	private float resetHoldDuration = 2f;

	[Tooltip("How fast the spin dies away while stabilizing"), SerializeField]
	private float stabilizeRate = 6f;

	[Tooltip("How fast the car turns upright while stabilizing"), SerializeField]
	private float uprightSpeed = 4f;

	public event Action<int> OnPlayerPressedStartButton;

	public int PlayerIndex { get; private set; }

	public string PlayerName
	{
		get { return Player != null ? Player.descriptiveName : "Player " + (PlayerIndex + 1); }
	}

	public Player Player { get; private set; }

	public bool Stabilizing { get; private set; }

	public bool AllowCarSwitch { get; set; }

	/// <summary>
	/// Seconds the reset button has been held (0 when released or after a reset).
	/// </summary>
	public float ResetCarTimer { get; private set; }

	private VehicleParent vp;

	private bool resetDone;

	private bool controlling;

	public void Initialize(int playerIndex)
	{
		PlayerIndex = playerIndex;
		Player = ReInput.isReady ? ReInput.players.GetPlayer(playerIndex) : null;
	}

	private void Awake()
	{
		vp = GetComponent<VehicleParent>();
	}

	private void Update()
	{
		if (Player == null && ReInput.isReady)
		{
			Player = ReInput.players.GetPlayer(PlayerIndex);
		}

		// Without an input system nothing here touches the car.
		if (Player == null)
		{
			return;
		}

		if (Player.GetButtonDown(StartAction) && OnPlayerPressedStartButton != null)
		{
			OnPlayerPressedStartButton(PlayerIndex);
		}

		if (!vp.CanControl)
		{
			// Let go of everything once, when control is taken away.
			if (controlling)
			{
				controlling = false;
				ReleaseControls();
			}
			return;
		}

		controlling = true;

		// Accel first: with accelAxisIsBrake the brake is taken from it.
		vp.SetAccel(Player.GetAxis(AccelerateAction));
		vp.SetBrake(Player.GetAxis(BrakeAction));
		vp.SetSteer(Player.GetAxis(SteerAction));
		vp.SetEbrake(Player.GetButton(HandbrakeAction) ? 1f : 0f);
		vp.SetBoost(Player.GetButton(BoostAction) && BoostAllowed());

		Stabilizing = Player.GetButton(StabilizeAction);

		if (Stabilizing)
		{
			SetRotationInput(0f, 0f, 0f);
		}
		else
		{
			SetRotationInput(Player.GetAxis(FlipAction), Player.GetAxis(SpinAction), Player.GetAxis(RollAction));
		}

		UpdateReset();

		if (AllowCarSwitch)
		{
			UpdateCarSwitch();
		}
	}

	private void FixedUpdate()
	{
		if (!Stabilizing || vp.groundedWheels > 0 || vp.rb == null || vp.rb.isKinematic)
		{
			return;
		}

		// Turn the car's up towards the world's up while its spin fades out; both reach zero together.
		Vector3 up = vp.tr.up;
		float angle = Vector3.Angle(up, Vector3.up) * Mathf.Deg2Rad;
		Vector3 axis = Vector3.Cross(up, Vector3.up);

		if (axis.sqrMagnitude > 0.000001f)
		{
			axis = axis.normalized;
		}
		else
		{
			// Upright already, or exactly upside down: then roll over along the car's length.
			axis = angle > 1f ? vp.tr.forward : Vector3.zero;
		}

		Vector3 targetAngularVelocity = axis * angle * uprightSpeed;
		vp.rb.angularVelocity = Vector3.Lerp(vp.rb.angularVelocity, targetAngularVelocity, stabilizeRate * Time.fixedDeltaTime);
	}

	private void SetRotationInput(float pitch, float yaw, float roll)
	{
		vp.SetPitch(pitch);
		vp.SetYaw(yaw);
		vp.SetRoll(roll);
	}

	private void ReleaseControls()
	{
		vp.SetAccel(0f);
		vp.SetBrake(0f);
		vp.SetSteer(0f);
		vp.SetEbrake(0f);
		vp.SetBoost(false);
		SetRotationInput(0f, 0f, 0f);

		Stabilizing = false;
		ResetCarTimer = 0f;
		resetDone = false;
	}

	private void UpdateReset()
	{
		if (!Player.GetButton(ResetAction))
		{
			ResetCarTimer = 0f;
			resetDone = false;
			return;
		}

		// One reset per hold: the button has to be released before the next one.
		if (resetDone)
		{
			return;
		}

		ResetCarTimer += Time.deltaTime;

		if (ResetCarTimer >= resetHoldDuration)
		{
			ResetCarTimer = 0f;
			resetDone = true;
			ResetCar();
		}
	}

	private void ResetCar()
	{
		Car car = Singleton<Car>.Instance;
		int vehicleIndex = car != null ? car.GetVehicleIndex(vp) : -1;

		if (vehicleIndex >= 0)
		{
			car.RespawnCar(vehicleIndex);
		}
	}

	private void UpdateCarSwitch()
	{
		if (Player.GetButtonDown(NextCarAction))
		{
			vp.VehicleChanger.NextCar();
		}
		else if (Player.GetButtonDown(PreviousCarAction))
		{
			vp.VehicleChanger.PreviousCar();
		}
	}

	private static bool BoostAllowed()
	{
		Car car = Singleton<Car>.Instance;
		return car == null || car.AllowBoost();
	}
}
