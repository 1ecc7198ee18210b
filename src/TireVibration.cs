/*
 * Each frame, Update asks CalculateStereoVibrationAmounts for a left and right strength and sends
 * them to VibrationManager for this player. That method first runs CalculateWheelVibrationAmounts,
 * which keeps four shared amounts (speed, grind, collision, boost) smoothed across frames. It also
 * adds drift and suspension amounts for each wheel, taking the strongest value per wheel in
 * vibrationAmounts. Each wheel's value then goes to one side, and the buffer is reset for the next
 * frame. Initialize must run before the first Update, since it sets vp, the arrays and the
 * collision event subscriptions.
 */
using UnityEngine;

/// <summary>
/// The TireVibration class is responsible for handling the vibration of the tires
/// based on various conditions such as speed, drifting, grinding, collision, and boosting.
/// It utilizes a stereo vibration system to provide realistic tire feedback to the player.
/// </summary>
public class TireVibration : MonoBehaviour
{
    // Wheel position enum
    private enum WheelPosition
    {
        /// <summary>
        /// Member names must equal the suspension parent object names once "suspension" is removed
        /// from them, because Initialize reads each wheel's position with Enum.Parse.
        /// </summary>
        FL = 0,
        FR = 1,
        RL = 2,
        RR = 3
    }

    [Header("Vibration mode")]

    /// <summary>
    /// Determines whether the tire vibration feature is enabled.
    /// </summary>
    public bool EnableTireVibration = true;

    /// <summary>
    /// Determines whether the speed-based vibration is enabled.
    /// </summary>
    [SerializeField]
    private bool enableSpeedVibration = true;

    /// <summary>
    /// Determines whether the drift-based vibration is enabled.
    /// </summary>
    [SerializeField]
    private bool enableDriftVibration = true;

    /// <summary>
    /// Determines whether the suspension-based vibration is enabled.
    /// </summary>
    [SerializeField]
    private bool enableSuspensionVibration = true;

    /// <summary>
    /// Determines whether the grinding-based vibration is enabled.
    /// </summary>
    [SerializeField]
    private bool enableGrindVibration = true;

    /// <summary>
    /// Determines whether the collision-based vibration is enabled.
    /// </summary>
    [SerializeField]
    private bool enableCollisionVibration = true;

    /// <summary>
    /// Determines whether the boost-based vibration is enabled.
    /// </summary>
    [SerializeField]
    private bool enableBoostVibration = true;

    [Header("Vibration values")]

    /// <summary>
    /// The speed threshold for enabling speed-based vibration.
    /// </summary>
    [SerializeField]
    private float speedCutOff = 0.2f;

    /// <summary>
    /// The multiplier for speed-based vibration.
    /// </summary>
    [SerializeField]
    private float speedVibrationMultiplier = 1.0f;

    /// <summary>
    /// The multiplier for drift-based vibration.
    /// </summary>
    [SerializeField]
    private float driftVibrationMultiplier = 1.0f;

    /// <summary>
    /// The threshold at which drift-based vibration becomes active.
    /// </summary>
    [SerializeField]
    private float driftCutOff = 0.5f;

    /// <summary>
    /// The multiplier for suspension-based vibration.
    /// </summary>
    [SerializeField]
    private float suspensionVibrationMultiplier = 1.0f;

    /// <summary>
    /// The additional value for grinding-based vibration.
    /// </summary>
    [SerializeField]
    private float grindingVibrationAdditive = 0.05f;

    /// <summary>
    /// The multiplier for grinding-based vibration.
    /// </summary>
    [SerializeField]
    private float grindingVibrationMultiplier = 0.7f;

    /// <summary>
    /// The additional value for collision-based vibration.
    /// </summary>
    [SerializeField]
    private float collisionVibrationAdditive = 1f;

    /// <summary>
    /// The multiplier for collision-based vibration.
    /// </summary>
    [SerializeField]
    private float collisionVibrationMultiplier = 0.7f;

    /// <summary>
    /// The multiplier for boost-based vibration.
    /// </summary>
    [SerializeField]
    private float boostVibrationMultiplier = 0.7f;

    /// <summary>
    /// Set only in Initialize; Update and OnDestroy read it, and OnDestroy checks it for null.
    /// </summary>
    private VehicleParent vp;
    private Wheel[] wheels;
    private Suspension[] suspensions;
    private WheelPosition[] wheelOrder;

    /// <summary>
    /// Built from the wheels' TireMarkCreate thresholds and subtracted from each wheel's slip in
    /// the drift calculation.
    /// </summary>
    private float slipThreshold;
    /// <summary>
    /// Raised by any of the three collision handlers and cleared the next time the collision amount
    /// is computed, so several hits in one frame count once.
    /// </summary>
    private bool collisionHit;

    private float speedAmount;
    private float grindingAmount;
    private float collisionAmount;

    /// <summary>
    /// suspensionCompressions holds each wheel's compression from the previous frame, and
    /// suspensionAmounts holds each wheel's decaying suspension rumble; both use the same indices
    /// as vp.Wheels.
    /// </summary>
    private float[] suspensionCompressions;
    private float[] suspensionAmounts;
    private float boostAmount;

    /// <summary>
    /// Strongest amount for each wheel in the current frame, with the same indices as wheelOrder.
    /// </summary>
    private float[] vibrationAmounts;

    /// <summary>
    /// Initializes the TireVibration class.
    /// </summary>
    public void Initialize()
    {
        vp = transform.GetComponentInParent<VehicleParent>();
        collisionHit = false;

        int wheelCount = vp.Wheels.Length;
        wheels = new Wheel[wheelCount];
        suspensions = new Suspension[wheelCount];
        speedAmount = 0f;
        grindingAmount = 0f;
        collisionAmount = 0f;

        suspensionCompressions = new float[wheelCount];
        suspensionAmounts = new float[wheelCount];
        vibrationAmounts = new float[wheelCount];

        wheelOrder = new WheelPosition[wheelCount];

        boostAmount = 0f;

        for (int i = 0; i < wheelCount; i++)
        {
            var wheel = vp.Wheels[i];
            wheels[i] = wheel;
            suspensions[i] = wheel.suspensionParent;
            suspensionCompressions[i] = suspensions[i].compression;

            // A parent named "suspensionFL" becomes "FL" and so WheelPosition.FL; Enum.Parse
            // throws an ArgumentException for a name that is left with no matching member.
            wheelOrder[i] = (WheelPosition)System.Enum.Parse(typeof(WheelPosition), wheel.transform.parent.name.Replace("suspension", string.Empty));

            if (wheel.GetComponent<TireMarkCreate>())
            {
                var threshold = wheel.GetComponent<TireMarkCreate>().slipThreshold;
                // The first wheel sets the value and each later wheel averages with the running
                // value; thresholds 0.2, 0.4 and 0.6 give 0.2, then 0.3, then 0.45.
                slipThreshold = i == 0 ? threshold : (slipThreshold + threshold) * 0.5f;
            }
        }

        // Each subscription is removed in OnDestroy.
        vp.CarCollisionHandler.OnObstacleHit += OnObstacleHit;
        vp.CarCollisionHandler.OnPlayerHit += OnPlayerHit;
        vp.CarCollisionHandler.OnCollisionHit += OnCollisionHit;
    }

    private void OnDestroy()
    {
        // Hopefully checking both is enough (just in case they are destroyed in the wrong order)
        if (vp != null && vp.CarCollisionHandler != null)
        {
            // Runs only when Initialize has run and the collision handler still exists, so
            // destruction order does not cause a null dereference.
            vp.CarCollisionHandler.OnObstacleHit -= OnObstacleHit;
            vp.CarCollisionHandler.OnPlayerHit -= OnPlayerHit;
            vp.CarCollisionHandler.OnCollisionHit -= OnCollisionHit;
        }

        // Requires vp, so an object destroyed before Initialize never calls StopVibration.
        if (vp != null && Singleton<VibrationManager>.Instance != null)
        {
            Singleton<VibrationManager>.Instance.StopVibration(vp.PlayerID);
        }
    }

    /// <summary>
    /// The arguments are not used here; every kind of hit only raises the same flag.
    /// </summary>
    private void OnObstacleHit(int hittingPlayer)
    {
        collisionHit = true;
    }

    private void OnPlayerHit(int hittingPlayer, int hitPlayer)
    {
        collisionHit = true;
    }

    private void OnCollisionHit(float magnitude)
    {
        collisionHit = true;
    }

    private void Update()
    {
        // Calculate vibration amounts
        float leftVibration, rightVibration;
        // The per-wheel buffer is filled and then cleared inside this call, so each frame starts
        // with no per-wheel rumble.
        CalculateStereoVibrationAmounts(wheelOrder, out leftVibration, out rightVibration);

        // Send vibration amounts to manager
        Singleton<VibrationManager>.Instance.SetVibration(vp.PlayerID, leftVibration, rightVibration);
    }

    private void CalculateWheelVibrationAmounts()
    {
        if (enableSpeedVibration)
        {
            // Calculate speed vibration
            float currSpeedAmount = speedAmount;
            // The target is non-zero only while speed is rising and is still at or below the
            // cutoff; with the defaults, going from 0.10 to 0.15 aims at 0.15, while 0.5 or a
            // steady speed aims at 0. Speed rumble therefore appears only while accelerating from
            // low speed.
            float newSpeedAmount = Mathf.Clamp01(vp.SpeedPercentage) * speedVibrationMultiplier;
            float speedVibrationCutOff = speedCutOff * speedVibrationMultiplier;

            bool hasSpeedUp = newSpeedAmount > currSpeedAmount;
            bool reachSpeedCap = hasSpeedUp && newSpeedAmount <= speedVibrationCutOff;

            float targetSpeedAmount = reachSpeedCap ? Mathf.Clamp(newSpeedAmount, 0f, speedVibrationCutOff) : 0f;
            // t is deltaTime / 0.2, so at 60 fps the amount covers about 8% of the gap to the
            // target each frame.
            speedAmount = Mathf.Lerp(speedAmount, targetSpeedAmount, Time.deltaTime / 0.2f);
        }

        if (enableGrindVibration)
        {
            // Calculate grinding vibration
            if (vp.Grinding)
            {
                // Applied every frame while grinding, so with the defaults it settles where x = (x
                // + 0.05) * 0.7, near 0.117.
                grindingAmount = Mathf.Clamp01(grindingAmount + grindingVibrationAdditive) * grindingVibrationMultiplier;
            }
            else
            {
                grindingAmount = Mathf.Lerp(grindingAmount, 0f, Time.deltaTime / 0.2f);
            }
        }

        if (enableCollisionVibration)
        {
            // Calculate collision vibration
            if (collisionHit)
            {
                // With the default additive of 1, the clamp gives 1 and the frame of the hit jumps
                // to 0.7; afterwards the amount decays with deltaTime / 0.4.
                collisionAmount = Mathf.Clamp01(collisionAmount + collisionVibrationAdditive) * collisionVibrationMultiplier;
                // Clearing the flag here makes each hit give a single spike and not a constant
                // level.
                collisionHit = false;
            }
            else
            {
                collisionAmount = Mathf.Lerp(collisionAmount, 0f, Time.deltaTime / 0.4f);
            }
        }

        if (enableBoostVibration)
        {
            // Calculate boost vibration
            if (vp.Boosting)
            {
                // A fixed level while boosting; the amount only decays once boosting stops.
                boostAmount = 1f * boostVibrationMultiplier;
            }
            else
            {
                boostAmount = Mathf.Lerp(boostAmount, 0f, Time.deltaTime / 0.2f);
            }
        }

        // Set vibration per wheel
        for (int i = 0; i < vibrationAmounts.Length; i++)
        {
            // The shared sources apply equally to every wheel, and Max lets the strongest one win
            // without adding them together.
            vibrationAmounts[i] = Mathf.Max(vibrationAmounts[i], speedAmount, grindingAmount, collisionAmount, boostAmount);
        }

        // Calculate per wheel vibration
        for (int i = 0; i < vp.Wheels.Length; i++)
        {
            // Calculate drift vibration
            if (enableDriftVibration && wheels[i].connected)
            {
                float maxSlip = Mathf.Abs(F.MaxAbs(wheels[i].sidewaysSlip, wheels[i].forwardSlip));
                // The clamped slip minus slipThreshold is squared; with threshold 0.2, slip 1.0
                // gives 0.64, which is above the default cutoff of 0.5 and so counts, while slip
                // 0.8 gives 0.36, which does not.
                float currDriftMagnitude = Mathf.Pow(Mathf.Clamp01(maxSlip) - slipThreshold, 2f);

                if (currDriftMagnitude > driftCutOff)
                {
                    vibrationAmounts[i] = Mathf.Max(vibrationAmounts[i], currDriftMagnitude * driftVibrationMultiplier);
                }
            }

            if (enableSuspensionVibration)
            {
                // Calculate suspension vibration
                float prevCompression = suspensionCompressions[i];
                float currCompression = Mathf.Clamp01(Mathf.Abs(suspensions[i].compression));
                // A change from 0.3 to 0.8 gives 0.25 before the multiplier, so only fast
                // suspension movement is felt strongly.
                float suspensionDelta = Mathf.Pow(currCompression - prevCompression, 2f) * suspensionVibrationMultiplier;

                // The new change adds to the leftover amount and then decays by deltaTime * 4; at
                // 60 fps about 93% is kept each frame, and a frame time of 0.25 s or more resets
                // it to 0.
                float suspensionAmount = Mathf.Lerp(suspensionDelta + suspensionAmounts[i], 0f, Time.deltaTime * 4f);

                // Stored so that the next frame measures its change from this compression.
                suspensionCompressions[i] = currCompression;
                suspensionAmounts[i] = suspensionAmount;

                vibrationAmounts[i] = Mathf.Max(vibrationAmounts[i], Mathf.Abs(suspensionAmount));
            }
        }
    }

    private void ClearVibrationAmounts()
    {
        // Needed because the shared-amount loop takes Max with the existing contents; without a
        // reset, per-wheel values could never go down.
        vibrationAmounts = new float[wheels.Length];
    }

    /// <summary>
    /// The wheelOrder parameter hides the field; Update passes that same field.
    /// </summary>
    private void CalculateStereoVibrationAmounts(WheelPosition[] wheelOrder, out float leftVibration, out float rightVibration)
    {
        leftVibration = 0f;
        rightVibration = 0f;

        CalculateWheelVibrationAmounts();

        for (int i = 0; i < wheelOrder.Length; i++)
        {
            switch (wheelOrder[i])
            {
                case WheelPosition.FL:
                case WheelPosition.RL:
                    // The left side takes the strongest of its wheels, not their sum.
                    leftVibration = Mathf.Max(leftVibration, vibrationAmounts[i]);
                    break;
                case WheelPosition.FR:
                case WheelPosition.RR:
                    rightVibration = Mathf.Max(rightVibration, vibrationAmounts[i]);
                    break;
            }
        }

        // Called only after both sides are read, because it discards the per-wheel values.
        ClearVibrationAmounts();
    }
}
