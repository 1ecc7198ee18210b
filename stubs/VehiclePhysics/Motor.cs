// Stand-in for the vehicle-physics package's Motor: the engine's boost tank and health, and the boost push.
using System;
using UnityEngine;

/// <summary>
/// Sits in the car's children. While the car's boost button is held and the tank is not empty, the motor is
/// boosting: it burns boostBurnRate of the tank per second and pushes the car forward. Stunts refill the tank
/// (they add to <see cref="boost"/>). Subclasses drive the car from the throttle.
/// </summary>
public class Motor : MonoBehaviour
{
	/// <summary>Push of the boost (m/s²); it fades out toward 1.5 times the car's top speed.</summary>
	private const float BoostAcceleration = 10f;

	public float boost = 1f;
	public float maxBoost = 1f;
	public float boostBurnRate = 0.2f;
	[NonSerialized] public bool boosting;
	/// <summary>1 for a sound engine; burnout and drive are scaled by it.</summary>
	public float health = 1f;

	[NonSerialized] private VehicleParent vp;
	[NonSerialized] private Rigidbody rb;

	protected VehicleParent Vehicle => vp != null ? vp : vp = GetComponentInParent<VehicleParent>();

	protected Rigidbody Body => rb != null ? rb : rb = GetComponentInParent<Rigidbody>();

	/// <summary>The car's top speed in m/s: its configuration's maximum (mph), or 65 mph without one.</summary>
	protected float TopSpeed => (Vehicle != null && Vehicle.VehicleChanger != null ? Vehicle.MaxSpeed() : 65f) / 2.23694f;

	protected virtual void FixedUpdate()
	{
		VehicleParent car = Vehicle;
		Rigidbody body = Body;
		boost = Mathf.Clamp(boost, 0f, maxBoost);
		if (car == null || body == null)
		{
			boosting = false;
			return;
		}

		boosting = car.boostButton && boost > 0f && !body.isKinematic;
		if (boosting)
		{
			float dt = Time.fixedDeltaTime;
			boost = Mathf.Max(0f, boost - boostBurnRate * dt);
			float speed = Vector3.Dot(body.velocity, car.transform.forward);
			float fade = 1f - Mathf.Clamp01(speed / (TopSpeed * 1.5f));
			body.AddForce(car.transform.forward * BoostAcceleration * fade, ForceMode.Acceleration);
		}

		if (!body.isKinematic && F.GroundedWheels(car) > 0)
		{
			Drive(car, body);
		}
	}

	/// <summary>Pushes the grounded car from the throttle; the plain motor has no drive of its own.</summary>
	protected virtual void Drive(VehicleParent car, Rigidbody body)
	{
	}
}
