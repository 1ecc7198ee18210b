// Stand-in for the vehicle-physics package's GasMotor: drives the grounded car forward or back from the throttle.
using System;
using UnityEngine;

/// <summary>
/// The throttle is the car's accel input (negative reverses); with brakeIsReverse, the brake drives backward
/// while the car is reversing. The push is power × 4 m/s² at standstill and fades to nothing at the top speed
/// (half of it in reverse). Inertia smooths the throttle and keeps the car rolling: off the throttle it slows
/// by (1 - inertia) × 5 m/s².
/// </summary>
public class GasMotor : Motor
{
	private const float AccelerationPerPower = 4f;
	private const float CoastDeceleration = 5f;

	public float power = 2f;
	[Range(0f, 0.99f)]
	public float inertia = 0.8f;
	/// <summary>Torque over engine speed; it ends at the car's top speed (mph) / 13.25, as the car's config builds it.</summary>
	public AnimationCurve torqueCurve;

	[NonSerialized] private float throttle;

	/// <summary>The engine speed where the torque curve ends, in the curve's units: the car's top speed in mph / 13.25.</summary>
	public float GetMaxRPM() => TopSpeed * 2.23694f / 13.25f;

	protected override void Drive(VehicleParent car, Rigidbody body)
	{
		float input = car.accelInput;
		if (car.brakeIsReverse && car.reversing && input <= 0f)
		{
			input = -car.brakeInput;
		}
		throttle = Mathf.Lerp(throttle, input, 1f - inertia);

		Vector3 forward = car.transform.forward;
		float speed = Vector3.Dot(body.velocity, forward);
		float acceleration;
		if (Mathf.Abs(throttle) > 0.05f)
		{
			float top = TopSpeed * (throttle < 0f ? 0.5f : 1f);
			float fade = 1f - Mathf.Clamp01(speed * Mathf.Sign(throttle) / top);
			acceleration = throttle * power * AccelerationPerPower * health * fade * (1f - Mathf.Clamp01(car.burnout));
		}
		else
		{
			acceleration = -Mathf.Sign(speed) * Mathf.Min(Mathf.Abs(speed) / Time.fixedDeltaTime, (1f - inertia) * CoastDeceleration);
		}
		body.AddForce(forward * acceleration, ForceMode.Acceleration);
	}
}
