/*
 * Controls a player's car through its Rigidbody. Awake gathers sibling and child components and
 * subscribes to combo-end and car-change events. Start loads the car model and creates a
 * ground-normal helper object; when dynamic shadows are off it also creates a blob shadow
 * projector. Input code calls the Set methods, which clamp values into public fields. Each
 * FixedUpdate counts grounded wheels, refreshes local velocity and orientation values, and from
 * them derives burnout, reversing and brake lights. It also flags a slow, unbraked car stuck
 * against something behind it and clears crash flags on landing, while menu code drags the car's
 * parent with PullCar and UnpullCar.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Rekt.Challenges;
using Rewired;

[RequireComponent (typeof (Rigidbody))]
public class VehicleParent : MonoBehaviour {
	/// <summary>
	/// Raised with this car's PlayerID when a stunt combo ends without success; if nothing is
	/// subscribed, nobody is told.
	/// </summary>
	public Action<int> OnPlayerCrashed;

	//Set the transform to use for the camera when inside the car.
	public Transform CarViewpoint;
	//Wheel array, currently needs 4 to work properly.
	public Wheel[] Wheels;
	public bool CanControl { get; set; }
	/// <summary>
	/// When true, Update asks CarAudio to refresh the engine sound every frame.
	/// </summary>
	public bool UpdateFMODEngine { get; set; }
	//Brake input is taken from the negative part of the accel axis.
	[Tooltip("Accel axis is used for brake input")]
	public bool accelAxisIsBrake;
	//Toggle on to brake input acts as reverse input, else, holding accel and brake will be separate from each other.
	[Tooltip("Brake input will act as reverse input")]
	public bool brakeIsReverse;
	//Toggle on to automatically set ebrake to true if the ebrake button was pressed or held while in a parked state. 
	[Tooltip("Automatically hold ebrake if it's pressed while parked")]
	public bool holdEbrakePark;

	//Burnout state for vehicles.
	[NonSerialized] public float burnout;

	[NonSerialized] public float slipstream;
	//Accel and brake input above this value together cause a burnout.
	public float burnoutThreshold = 0.9f;
	public float burnoutSpin = 5;
	//Percentage to lerp between normal burnout and smoothened out burnout.
	[Range(0f, 0.9f)]
	public float burnoutSmoothness = 0.5f;

	//Toggle to lower center of mass by suspension height.
	[Tooltip("Lower center of mass by suspension height")]
	public bool suspensionCenterOfMass;
	//Center of mass offset for wheel parent rigidbody.
	public Vector3 centerOfMassOffset;

	[SerializeField] private GameObject blobShadowProjectorPrefab;
	[SerializeField] private GameObject unlockBoxPrefab;
	/// <summary>
	/// Set through SetCrashing and cleared in FixedUpdate on any step with a grounded wheel, unless
	/// a player-on-player crash is still active.
	/// </summary>
	private bool crashing = false;
	private bool playerOnPlayerCrash = false;
	/// <summary>
	/// Time.time when the player-on-player crash began; that flag stays set for at least one
	/// second, and until a wheel touches ground after that.
	/// </summary>
	private float playerOnPlayerCrashStartTime = 0f;

	[SerializeField] private TireVibration tireVibration;

	//Getters for vehicle grinding.
	public bool Grinding { get { return grindMovement.Grinding;} }
	public ChallengeActionType GrindType { get { return grindMovement.GrindType; } }

	//Getter for velocity of vehicle grinding accounting for top speed.
	public Vector3 Velocity { get { return velocityTracker.Velocity; } }
	/// <summary>
	/// Position change over one fixed step, set in FixedUpdate, so it is distance per step rather
	/// than per second.
	/// </summary>
	public Vector3 VelocityForGrindMovement { get; private set; }

	public string CarName {
		get {
			return Singleton<Car>.Instance.CarName (Singleton<Car>.Instance.GetCarIndexForPlayer (PlayerID));
		}
	}

	public int PlayerID {
		get { return CarInput.PlayerIndex; }
		set {
			// Setting the ID initializes CarInput with that index, and the getter reads the index
			// back from CarInput.
			CarInput.Initialize (value);
		}
	}

	public string PlayerDescriptiveName
	{
		get { return CarInput.PlayerName; }
	}

	public float SpeedPercentage
	{
		// Speed in mph divided by top speed, negated while reversing. So 32.5 mph with a 65 mph
		// top speed gives 0.5, or -0.5 in reverse, and the value passes 1 if velocity exceeds the
		// configured maximum.
		get { return GetSpeed () / MaxSpeed () * (reversing ? -1f : 1f); }
	}


	//Getter for vehicle boosting.
	public bool Boosting { get { return engine.boosting; } }
	public float Boost { get { return engine.boost; } }

	public bool IsRekt { get { return StuntDetect.HasReset; } }

	public bool Crashing { get { return crashing || playerOnPlayerCrash; } }

	//Rigidbody and Transform components.
	[NonSerialized] public Rigidbody rb;
	[NonSerialized] public Transform tr;
	[NonSerialized] public Transform norm;

	//Input variables - accelInput is positive forward and negative reverse.
	[NonSerialized] public float accelInput, brakeInput, steerInput, ebrakeInput; 
	[NonSerialized] public bool boostButton;
	[NonSerialized] public bool upshiftPressed, downshiftPressed;
	[NonSerialized] public float upshiftHold, downshiftHold;

	//Aerial input for vehicles like jets.
	[NonSerialized] public float pitchInput, yawInput, rollInput;

	public CarInput CarInput { get; private set; }

	//Local velocity values, updated in `FixedUpdate`.
	//Local linear velocity.
	[NonSerialized] public Vector3 localVelocity;
	//Local angular velocity.
	[NonSerialized] public Vector3 localAngularVel;
	//Direction values.
	[NonSerialized] public Vector3 forwardDir;
	[NonSerialized] public Vector3 rightDir;
	[NonSerialized] public Vector3 upDir;
	//Dot product (similarity) values between world up direction and direction values.
	[NonSerialized] public float forwardDot;
	[NonSerialized] public float rightDot;
	[NonSerialized] public float upDot;

	//Velocity magnitude, which is just a value representing how fast the rigidbody is going overall.
	[NonSerialized] public float velMag;
	//Squared velocity magnitude.
	[NonSerialized] public float sqrVelMag;
	//Boolean value that represents whether a vehicle should be reversing or not.
	[NonSerialized] public bool reversing;
	public StabilizeVisual StabilizeVisual { get; private set; }

	//Amount of grounded wheels.
	[NonSerialized] public int groundedWheels;
	//Indicates average when multiple wheels are grounded.
	[NonSerialized] public Vector3 wheelNormalAverage;

	//Additional velocity from ground surface under the grounded wheels.
	[NonSerialized] private Vector3 wheelContactsVelocity;

	public CameraController CameraController { get; private set; }
	public MenuCameraController MenuCameraController { get; private set; }
	public CarCollisionHandler CarCollisionHandler { get; private set; }
	public StuntDetect StuntDetect { get; private set; }

	public CarFX CarFX { get; private set; }
	private GrindMovement grindMovement;
	private VelocityTracker velocityTracker;
	private Vector3 lastPos;
	public VehicleDamage VehicleDamage { get; private set; }
	private Motor engine;
	public VehicleDebug VehicleDebug { get; private set; }
	public VehicleChanger VehicleChanger { get; private set; }
	private Transform shadowProjector;
	/// <summary>
	/// Remembers whether the previous fixed step had any grounded wheel, so the landing
	/// notification fires once per touchdown rather than every step.
	/// </summary>
	private bool anyWheelGrounded = false;
	/// <summary>
	/// Result of CheckForStallOnRearBumper: true only while stalled and something on the static
	/// ground mask lies within 2 units behind the car.
	/// </summary>
	public bool StalledOnBackSwipe;
	/// <summary>
	/// Seconds a slow, unbraked car must wait before it counts as stalled.
	/// </summary>
	private float timeBeforeStuck = 3f;
	private float stallTime = 0f;
	private bool stalled = false;
	/// <summary>
	/// Compared against SpeedPercentage, so with a 65 mph top speed the car counts as slow below
	/// 3.25 mph.
	/// </summary>
	private float stallSpeed = 0.05f;

	public float GetSpeed(bool useMetric = false)
	{
		// Metres per second times 2.23694 gives mph, so 10 m/s reads as about 22.4 mph, or about
		// 36 kph when metric.
		var speed = velocityTracker.Velocity.magnitude * 2.23694f;
		if (useMetric)
		{
			speed *= 1.60934f; // mph to kph
		}
		return speed;
	}

	public float MaxSpeed(bool useMetric = false)
	{
		// Falls back to 65 mph when the VehicleChanger has no current config.
		float maxSpeed = VehicleChanger.CurrentConfig ? VehicleChanger.CurrentConfig.MaxSpeed : 65;
		if (useMetric)
		{
			maxSpeed *= 1.60934f; // mph to kph
		}
		return maxSpeed;
	}

	public void SetMenuCameraReference(MenuCameraController menuCam)
	{
		MenuCameraController = menuCam;
	}

	public void SetGameCameraReference(CameraController gameCam)
	{
		CameraController = gameCam;
	}

	public CarFMODAudio CarAudio { get; private set; }

	/// <summary>
	/// Both flags feed the Crashing property; a player-on-player crash also records its start time
	/// for the one-second minimum in FixedUpdate.
	/// </summary>
	public void SetCrashing(bool crashing, bool crashedByPlayer = false)
	{
		this.crashing = crashing;
		this.playerOnPlayerCrash = crashedByPlayer;
		if (this.playerOnPlayerCrash)
		{
			this.playerOnPlayerCrashStartTime = Time.time;
		}
	}

#region AWAKE AND START
	private void Awake ()
    {
		// Components must be fetched first, because both subscriptions go through StuntDetect and
		// VehicleChanger.
		GetRequiredComponents();

		StuntDetect.OnComboEnded += OnStuntComboEnded;
		VehicleChanger.OnVehicleChanged += OnVehicleChanged;
	}

	private void OnVehicleChanged(string carID)
	{
		// Reapplies this player's saved wheels, spoiler and sticker for the newly selected car,
		// then recomputes the center of mass from the new wheels' suspension.
		VehicleChanger.ChangeCarCustomizationTo(CustomizationCategory.Wheels, Singleton<Car>.Instance.GetCarCustomizationId(PlayerID, carID, CustomizationCategory.Wheels));
		VehicleChanger.ChangeCarCustomizationTo(CustomizationCategory.Spoiler, Singleton<Car>.Instance.GetCarCustomizationId(PlayerID, carID, CustomizationCategory.Spoiler));
		VehicleChanger.ChangeCarCustomizationTo(CustomizationCategory.Sticker, Singleton<Car>.Instance.GetCarCustomizationId(PlayerID, carID, CustomizationCategory.Sticker));

		SetCenterOfMass();
	}

	private void Start ()
    {
		string carId = Singleton<Car>.Instance.GetCarIdForPlayer (PlayerID);
		// Loads the model chosen for this player before collision setup and wheel initialization.
		VehicleChanger.SetCarModel(carId);

		CarCollisionHandler.Setup(this);

		//Create norm for visual orientation of car.
		GameObject newNorm = new GameObject (tr.name + "'s Normal Orientation");
		// The normal-orientation object is a separate scene object, not a child of the car, so
		// OnDestroy removes it explicitly.
		norm = newNorm.transform;

		// The blob shadow is spawned only when dynamic shadows are off; it goes on this player's
		// layer, as does the stabilized visual.
		if (Singleton<Visual>.Instance.DynamicShadows == false &&	shadowProjector == null)
		{
			var shadowProjectorGameObject = Instantiate (blobShadowProjectorPrefab, transform.position, transform.rotation);
			shadowProjector = shadowProjectorGameObject.transform;
			GameObjectHelper.ApplyLayerRecursive (shadowProjector.gameObject, MultiplayerInfo.GetPlayerLayer(PlayerID));
		}
		GameObjectHelper.ApplyLayerRecursive (StabilizeVisual.gameObject, MultiplayerInfo.GetPlayerLayer(PlayerID));

		foreach (Wheel wheel in Wheels) {
			wheel.Initialize();
		}

		VehicleDamage.InitializeDeformParts ();

		tireVibration.Initialize();
	}

	private void GetRequiredComponents ()
    {
		tr = transform;
		rb = GetComponent<Rigidbody>();
		grindMovement = GetComponent<GrindMovement>();
		velocityTracker = GetComponent<VelocityTracker>();
		engine = GetComponentInChildren<Motor>();
		VehicleChanger = GetComponent<VehicleChanger>();
		VehicleDebug = GetComponent<VehicleDebug>();
		StuntDetect = GetComponent<StuntDetect>();
		CarFX = GetComponent<CarFX>();
		CarInput = GetComponent<CarInput>();
		StabilizeVisual = GetComponentInChildren<StabilizeVisual>();
		CarCollisionHandler = GetComponent<CarCollisionHandler>();
		VehicleDamage = GetComponent<VehicleDamage>();
		CarAudio = GetComponent<CarFMODAudio>();
	}
	#endregion

	void OnStuntComboEnded(int playerId, bool success)
    {
		// The playerId argument is not checked: any failed combo from this car's StuntDetect
		// raises OnPlayerCrashed with this car's own PlayerID.
		if (!success && OnPlayerCrashed != null) {
			OnPlayerCrashed (PlayerID);
		}
	}

	Vector3 identityPosition = Vector3.zero;
	public void PullCar (float amount)
    {
		// Vector3.zero marks that no rest position is stored, so the first pull after UnpullCar
		// records the parent's position.
		if (identityPosition == Vector3.zero)
        {
			identityPosition = transform.parent.position;
		}
		// Offsets along the menu camera. An amount of 1 moves 0.29 right and 0.07 forward, and -1
		// moves 0.29 left and still 0.07 forward because of Mathf.Abs.
		transform.parent.position = identityPosition + 
			MenuCameraController.transform.right * amount * 0.29f + 
			MenuCameraController.transform.forward * Mathf.Abs (amount) * 0.07f;
	}

	public void UnpullCar ()
    {
		// Tweens the parent back over 0.15 seconds with DOTween and clears the stored rest
		// position. It then stops all motion; the VelocityChange torque cancels the current spin.
		transform.parent.DOMove (identityPosition, 0.15f, false);
		identityPosition = Vector3.zero;
		rb.velocity = Vector3.zero;
		rb.AddTorque (-rb.angularVelocity, ForceMode.VelocityChange);
	}

	public void PunchCarDirection (Vector3 direction)
    {
		// Applies impulses of 3 upward and 20 along the direction, plus a random spin from Euler
		// angles scaled by 30.
		rb.AddForce (Vector3.up * 3f, ForceMode.Impulse);
		rb.AddForce (direction * 20f, ForceMode.Impulse);
		rb.AddTorque (UnityEngine.Random.rotation.eulerAngles * 30f, ForceMode.Impulse);
	}

	public void AddForceDown ()
    {
		// Motion is cleared first so the downward impulse of 20 acts alone.
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		rb.AddForce (Vector3.down * 20f, ForceMode.Impulse);
	}

	void Update ()
    {
		if (UpdateFMODEngine)
		{
			CarAudio.UpdateEngineAudio();
		}

		//Shadow code handling
		if (shadowProjector)
		{
			shadowProjector.position = transform.position;

			// On the ground the shadow tilts with the car; in the air it keeps only the yaw so it
			// stays flat.
			if (groundedWheels > 0) {
				shadowProjector.rotation = transform.rotation;
			} else {
				shadowProjector.rotation = Quaternion.Euler (0, transform.rotation.eulerAngles.y, 0);
			}
		}
	}

#region CAR MOVEMENT LOGIC CODE
	void FixedUpdate ()
    {
		// Check for stuck
		CheckForStallOnRearBumper();
		// The stall check before this runs first, so it uses forwardDir from the previous step.
		grindMovement.HandleGrind ();

		GetGroundedWheels ();

		if (groundedWheels > 0)
		{
			// Crash flags clear only on ground contact, and a player-on-player crash keeps both
			// flags set until one second has passed.
			if (playerOnPlayerCrash)
			{
				if ((Time.time - playerOnPlayerCrashStartTime) >= 1f)
                {
					playerOnPlayerCrash = false;
				}
			} else
            {
				crashing = false;
			}

			// Going from airborne to grounded notifies the stunt manager once; this also fires on
			// the first grounded step after spawn.
			if (!anyWheelGrounded)
			{
				anyWheelGrounded = true;
				StuntManager.NotifyLandOnWheels (PlayerID);
			}
		} else if (anyWheelGrounded)
		{
			anyWheelGrounded = false;
		}

		VelocityForGrindMovement = transform.position - lastPos;
		lastPos = transform.position;

		// Flow particles are told whether all four wheels are grounded.
		CarFX.UpdateFlowParticles(GetSpeed(), groundedWheels == 4);
		CarFX.UpdateFlameParticles(GetSpeed());

		//Give velocity and angular velocity values to their local counterparts for stable and simplified values.
		//Subtract via Vector3 for wheelcontact velocity mentioned above.
		localVelocity = tr.InverseTransformDirection (rb.velocity - wheelContactsVelocity);
		localAngularVel = tr.InverseTransformDirection (rb.angularVelocity);

		velMag = rb.velocity.magnitude;
		sqrVelMag = rb.velocity.sqrMagnitude;

		forwardDir = tr.forward;
		rightDir = tr.right;
		upDir = tr.up;

		forwardDot = Vector3.Dot (forwardDir, GlobalControl.worldUpDir);
		rightDot = Vector3.Dot (rightDir, GlobalControl.worldUpDir);
		upDot = Vector3.Dot (upDir, GlobalControl.worldUpDir);


		//Calculate norm orientation + world direction.
		//Norm orientation keeps track of the normal of the ground below the car.
		//This is used for setting a car position such that it is aligned with the ground during animations or reset.
		norm.transform.position = tr.position;

		// norm faces along the averaged wheel ground normal with the car's forward as its up, or
		// along the car's own up while airborne.
		norm.transform.rotation = Quaternion.LookRotation (groundedWheels == 0 ? upDir : wheelNormalAverage, forwardDir);

		if (groundedWheels == 0)
		{
			norm.transform.rotation = Quaternion.LookRotation (upDir, forwardDir);
		}
		else
		{
			norm.transform.rotation = Quaternion.LookRotation (wheelNormalAverage, forwardDir);
		}

		//Burnout logic.
		//Checks for grounded wheels with both accel and brake input above the burnout threshold.
		if (groundedWheels > 0 && !accelAxisIsBrake && burnoutThreshold >= 0f && accelInput > burnoutThreshold && brakeInput > burnoutThreshold)
		{
			//Burnout grows as the local forward speed drops below 5, scaled by accel input.
			//It is lerped using the burnout smoothness parameter.
			burnout = Mathf.Lerp (burnout, (5 - Mathf.Min (5, Mathf.Abs (localVelocity.z))) / 5 * Mathf.Abs (accelInput), Time.fixedDeltaTime * (1 - burnoutSmoothness) * 10f);
		} 
		else if (burnout > 0.01f)
		{
			// While accel and brake both stay above the threshold, burnout approaches (5 - min(5,
			// |forward speed|)) / 5 times accel. Full accel at forward speed 2 targets 0.6.
			// Otherwise it decays toward 0. With a 0.02 s step and smoothness 0.5, either lerp
			// moves 0.1 of the way each step.
			burnout = Mathf.Lerp (burnout, 0, Time.fixedDeltaTime * (1 - burnoutSmoothness) * 10f);
		}
		else 
		{
			// Snapping to exactly 0 matters because the reversing check below requires burnout to
			// equal 0.
			burnout = 0;
		}

		if (engine)
		{
			// Burnout is scaled by the engine's health every step, whichever branch ran.
			burnout *= engine.health;
		}

		//Check for when to reverse.
		//brakeIsReverse toggle needs to be toggled beforehand.
		//Reverses when braking below a local forward velocity of 1 with no burnout.
		if (brakeIsReverse && brakeInput > 0 && localVelocity.z < 1 && burnout == 0)
		{
			// Reversing latches: it stays true after the brake is released, until local forward
			// speed reaches 0 or above or a burnout starts.
			reversing = true;
		} 
		else if (localVelocity.z >= 0 || burnout > 0)
		{
			reversing = false;
		}
		
		//Brake lights should be active immediately when brake or ebrake input is larger than 0.
		
		if(VehicleChanger.Brakelights != null) {
			if(brakeInput > 0 || ebrakeInput > 0) {
				// SetActive is called only when the light state actually changes.
				if(!VehicleChanger.Brakelights.activeSelf) {
					VehicleChanger.Brakelights.SetActive(true);
				}
			} else {
				if(VehicleChanger.Brakelights.activeSelf) {
					VehicleChanger.Brakelights.SetActive(false);
				}
			}
		}	
	}

	private void CheckForStallOnRearBumper()
	{
		// If car speed is below stallSpeed treshold while not braking, start increasing stall time
		if (SpeedPercentage < stallSpeed)
		{
			// Holding brake or ebrake pauses the timer without resetting it. SpeedPercentage is
			// negative in reverse, so a reversing car always counts as slow.
			if (brakeInput <= 0 && ebrakeInput <= 0)
			{
				stallTime += Time.fixedDeltaTime;

				if (stallTime > timeBeforeStuck)
				{
					stalled = true;
				}
			}
		}
		else
		{
			// Any speed at or above the threshold resets both the timer and the stall.
			stallTime = 0;
			stalled = false;
		}

		// check backwards if stuck
		if (stalled)
		{
			// Casts 2 units straight back from the car's origin against the static ground mask.
			Ray ray = new Ray(transform.position, -forwardDir);

			if (Physics.Raycast (ray, 2f, GlobalControl.groundMaskStatic))
			{
				StalledOnBackSwipe = true;
			}
			else
			{
				StalledOnBackSwipe = false;
			}
		}
		else
		{
			StalledOnBackSwipe = false;
		}
	}
    #endregion

    #region INPUT SETTERS
    /// <summary>
    /// Setters for vehicle input:
    /// 
    /// Accel: handles forward/reverse acceleration.
    /// Brake: handles breaking of vehicle.
    /// Steer: handles steering and turning of vehicle.
    /// Ebrake: handles auxiliary physics, usually for drift cars.
    /// Boost: sets the boost button state.
    /// Pitch: for air control
    /// Yaw: for air control
    /// Roll: for air control
    /// /// </summary>
    public void SetAccel (float f)
    {
        f = Mathf.Clamp(f, -1, 1);
        accelInput = f;
    }
    public void SetBrake (float f)
    {
		// When accelAxisIsBrake is on, the argument is ignored and brake comes from the negative
		// part of accelInput. Accel -0.7 gives brake 0.7, and any positive accel gives 0, so
		// SetAccel must run first for the values to match.
		brakeInput = accelAxisIsBrake ? -Mathf.Clamp (accelInput, -1, 0 ) : Mathf.Clamp (f, -1, 1);
    }
    public void SetSteer (float f)
    {
        steerInput = Mathf.Clamp(f, -1, 1);
    }
    public void SetEbrake (float f)
    {
        // With holdEbrakePark on, ebrake latches at 1, even after release, if it is pressed or
        // already held while speed is below 1 and accel is exactly 0. This does not happen when
        // brake is held and brakeIsReverse is on; otherwise the input is clamped to 0..1.
        if (f > 0 || ebrakeInput > 0) {
            if (holdEbrakePark && velMag < 1 && accelInput == 0) {
                if (brakeInput == 0 || !brakeIsReverse) {
                    ebrakeInput = 1;
                    return;
                }
            }
        }
        ebrakeInput = Mathf.Clamp01 (f);
    }
    public void SetBoost(bool b)
    {
        boostButton = b;
    }
    public void SetPitch (float f)
    {
        pitchInput = Mathf.Clamp (f, -1, 1);
    }
    public void SetYaw (float f)
    {
        yawInput = Mathf.Clamp (f, -1, 1);
    }
    public void SetRoll (float f)
    {
        rollInput = Mathf.Clamp (f, -1, 1);
    }

    void SetCenterOfMass ()
    {
		float wheelSuspensionDist = 0f;
        if (suspensionCenterOfMass)
        {
            for (int i = 0; i < Wheels.Length; i++)
            {
				// Each wheel's parent must carry a Suspension component.
				var suspensionDistance = Wheels[i].transform.parent.GetComponent<Suspension>().suspensionDistance;
				// A running blend rather than a plain mean: distances 0.2, 0.2, 0.2, 0.4 give 0.2,
				// 0.2, 0.2, then 0.3, so later wheels weigh more.
				wheelSuspensionDist = i == 0 ? suspensionDistance : (wheelSuspensionDist + suspensionDistance) * 0.5f;
            }
			
        }

		// The center of mass is lowered by the blended distance only when suspensionCenterOfMass
		// is on; otherwise only the offset applies.
		rb.centerOfMass = centerOfMassOffset + new Vector3 (0, -wheelSuspensionDist, 0);
    }

	void GetGroundedWheels ()
    {
		//Reset or do "Awake" values.
		groundedWheels = 0;
		wheelContactsVelocity = Vector3.zero;

		//Calculate wheel normal, wheel contact velocity, and grounded wheels.
		for (int i = 0; i < Wheels.Length; i++) {
			if (Wheels [i].grounded) {
				// Contact velocity and normal are blended pairwise in wheel order, with the normal
				// renormalized each time. wheelNormalAverage is not reset, so it keeps its last
				// value when no wheel is grounded.
				wheelContactsVelocity = groundedWheels == 0 ? Wheels[i].contactVelocity : (wheelContactsVelocity + Wheels[i].contactVelocity) * 0.5f;
				wheelNormalAverage = groundedWheels == 0 ? Wheels[i].contactPoint.normal : (wheelNormalAverage + Wheels[i].contactPoint.normal).normalized;
				groundedWheels++;
			}
		}
	}
	#endregion

	void OnDestroy() {
		// norm and the shadow projector are separate scene objects created in Start, so they are
		// destroyed along with the car.
		if(norm) {
			Destroy(norm.gameObject);
		}

		if(shadowProjector) {
			Destroy(shadowProjector.gameObject);
		}

		if (StuntDetect != null) {
			StuntDetect.OnComboEnded -= OnStuntComboEnded;
		}

		CarAudio.RemoveEngineAudio();
	}
}
