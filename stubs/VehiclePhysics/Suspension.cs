// Stand-in for the vehicle-physics package's Suspension: carries the car on its grounded wheel and reports compression.
using System;
using UnityEngine;

/// <summary>
/// Sits on the parent of its <see cref="Wheel"/>. While the wheel is grounded it stops the car's motion into the
/// ground, carries its share of the car's weight and settles the car flat on the contact normal. Compression is 0
/// in the air, jumps with the landing speed on touchdown and settles back to the resting value.
/// </summary>
public class Suspension : MonoBehaviour
{
	private const float RestCompression = 0.5f;
	/// <summary>Landing speed (m/s) that compresses the spring fully.</summary>
	private const float FullCompressionSpeed = 10f;
	/// <summary>Turn rate (rad/s per radian of tilt) that lays a grounded car flat on the ground.</summary>
	private const float SettleRate = 5f;

	public Wheel wheel;
	public float suspensionDistance = 0.2f;
	public float springForce = 5f;
	public float springDampening = 0.5f;
	public float hardContactForce = 50f;
	public AnimationCurve camberCurve;
	/// <summary>0 fully extended, 1 fully compressed.</summary>
	public float compression;

	[NonSerialized] private bool wasGrounded;
	[NonSerialized] private VehicleParent vp;
	[NonSerialized] private Rigidbody rb;

	private void Awake()
	{
		if (wheel == null)
		{
			wheel = GetComponentInChildren<Wheel>(true);
		}
	}

	private void FixedUpdate()
	{
		if (wheel == null || !wheel.grounded)
		{
			compression = 0f;
			wasGrounded = false;
			return;
		}
		if (vp == null)
		{
			vp = GetComponentInParent<VehicleParent>();
			rb = GetComponentInParent<Rigidbody>();
		}
		if (rb == null)
		{
			return;
		}

		Vector3 normal = wheel.contactPoint.normal;
		float intoGround = Vector3.Dot(rb.velocity - wheel.contactVelocity, normal);
		if (!wasGrounded)
		{
			compression = Mathf.Max(RestCompression, Mathf.Clamp01(-intoGround / FullCompressionSpeed));
		}
		else
		{
			compression = Mathf.MoveTowards(compression, RestCompression, Time.fixedDeltaTime * 2f);
		}
		bool landing = !wasGrounded;
		wasGrounded = true;
		if (rb.isKinematic)
		{
			return;
		}

		// Changes go in as accelerations, so every suspension of the step works from the same velocity.
		int share = Mathf.Max(1, F.GroundedWheels(vp));
		float dt = Time.fixedDeltaTime;
		if (intoGround < 0f)
		{
			// An underdamped spring (dampening below 0.1) throws the car back up on landing.
			float bounce = landing ? Mathf.Clamp01(1f - springDampening / 0.1f) : 0f;
			rb.AddForce(-normal * intoGround * (1f + bounce) / (share * dt), ForceMode.Acceleration);
		}
		float weight = rb.useGravity ? -Vector3.Dot(Physics.gravity, normal) : 0f;
		if (weight > 0f)
		{
			rb.AddForce(normal * weight / share, ForceMode.Acceleration);
		}

		// Turn the car's up toward the ground normal; spin about the normal (steering) is left alone.
		Transform car = vp != null ? vp.transform : rb.transform;
		Vector3 spin = rb.angularVelocity;
		Vector3 tilt = spin - normal * Vector3.Dot(spin, normal);
		Vector3 settle = Vector3.Cross(car.up, normal) * SettleRate;
		rb.AddTorque((settle - tilt) / (share * dt), ForceMode.Acceleration);
	}
}
