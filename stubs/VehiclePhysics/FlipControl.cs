// Stand-in for the vehicle-physics package's FlipControl: rotates the airborne car from the pitch, yaw and roll input.
using System;
using UnityEngine;

/// <summary>
/// Sits on the car. While no wheel is grounded it turns the car about its own axes: x from the pitch input,
/// y from the yaw input, z from the roll input, each at the matching flipPower component in rad/s².
/// On an axis without input, stopFlip brakes the spin, and rotationCorrection (per axis) turns the car upright.
/// </summary>
public class FlipControl : MonoBehaviour
{
	private const float StopRate = 5f;
	/// <summary>Turn rate (rad/s per radian off upright) that rotationCorrection steers toward.</summary>
	private const float UprightRate = 3f;

	public Vector3 flipPower = new Vector3(50f, 50f, -50f);
	public Vector3 rotationCorrection = Vector3.zero;
	public bool stopFlip;

	[NonSerialized] private VehicleParent vp;
	[NonSerialized] private Rigidbody rb;

	private void FixedUpdate()
	{
		if (vp == null)
		{
			vp = GetComponent<VehicleParent>();
			rb = GetComponent<Rigidbody>();
		}
		if (vp == null || rb == null || rb.isKinematic || F.GroundedWheels(vp) > 0)
		{
			return;
		}

		Transform car = vp.transform;
		Vector3 input = new Vector3(vp.pitchInput, vp.yawInput, vp.rollInput);
		Vector3 spin = car.InverseTransformDirection(rb.angularVelocity);
		Vector3 upright = car.InverseTransformDirection(Vector3.Cross(car.up, GlobalControl.worldUpDir)) * UprightRate;
		Vector3 acceleration = Vector3.Scale(input, flipPower);
		for (int axis = 0; axis < 3; axis++)
		{
			if (input[axis] != 0f)
			{
				continue;
			}
			if (stopFlip)
			{
				acceleration[axis] -= spin[axis] * StopRate;
			}
			acceleration[axis] += rotationCorrection[axis] * (upright[axis] - spin[axis]);
		}
		rb.AddRelativeTorque(acceleration, ForceMode.Acceleration);
	}
}
