// Stand-in for the vehicle-physics package's SteeringControl: turns the grounded car from the steer input.
using System;
using UnityEngine;

/// <summary>
/// The steer follows the car's steer input at steerRate × 10 per second. On the ground the car turns about its
/// up axis at up to maxTurnRate (rad/s) times the steer, scaled by speed up to 5 m/s (reversing turns the other way);
/// the handbrake lets the tail swing out, turning the car up to twice as fast.
/// </summary>
public class SteeringControl : MonoBehaviour
{
	public float steerRate = 0.5f;
	public float maxTurnRate = 2f;

	[NonSerialized] private float steer;
	[NonSerialized] private VehicleParent vp;
	[NonSerialized] private Rigidbody rb;

	private void FixedUpdate()
	{
		if (vp == null)
		{
			vp = GetComponentInParent<VehicleParent>();
			rb = GetComponentInParent<Rigidbody>();
		}
		if (vp == null || rb == null)
		{
			return;
		}
		steer = Mathf.MoveTowards(steer, vp.steerInput, steerRate * 10f * Time.fixedDeltaTime);
		if (rb.isKinematic || F.GroundedWheels(vp) == 0)
		{
			return;
		}

		Transform car = vp.transform;
		float speed = Vector3.Dot(rb.velocity, car.forward);
		float targetTurn = steer * maxTurnRate * Mathf.Clamp(speed / 5f, -1f, 1f) * (1f + vp.ebrakeInput);
		float turn = Vector3.Dot(rb.angularVelocity, car.up);
		rb.AddTorque(car.up * (targetTurn - turn) * 0.5f, ForceMode.VelocityChange);
	}
}
