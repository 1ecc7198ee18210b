// Stand-in for the vehicle-physics package's Wheel: ground contact (supplied by a host or test), grip, brakes and slip.
using System;
using UnityEngine;

/// <summary>
/// A wheel of the car, child of an object carrying its <see cref="Suspension"/>. Nothing casts rays here:
/// whoever supplies contact calls <see cref="SetContact(Vector3, Vector3, Vector3)"/> or <see cref="ClearContact"/>
/// (or sets <see cref="grounded"/>). While grounded, the wheel holds the car against sliding sideways
/// (sidewaysFriction) and brakes it (forwardFriction), acting on the car's Rigidbody.
/// </summary>
public class Wheel : MonoBehaviour
{
	/// <summary>Velocity change per second, per unit of friction, that grip and brakes can take away.</summary>
	private const float GripRate = 5f;
	private const float BrakeRate = 3f;

	public bool grounded;
	public WheelContact contactPoint = new WheelContact { normal = Vector3.up };
	/// <summary>Velocity of the surface under the wheel (a moving platform); zero on still ground.</summary>
	public Vector3 contactVelocity;
	public bool connected = true;
	public float forwardFriction = 5f;
	public float sidewaysFriction = 4f;
	/// <summary>Sliding speeds at the contact, in m/s: along the car (locked by the brakes) and across it.</summary>
	public float forwardSlip;
	public float sidewaysSlip;
	public Suspension suspensionParent;

	[NonSerialized] private VehicleParent vp;
	[NonSerialized] private Rigidbody rb;

	public bool Visible { get; set; } = true;

	private void Awake()
	{
		FindParts();
	}

	public void Initialize()
	{
		FindParts();
		connected = true;
	}

	public void SetContact(Vector3 point, Vector3 normal) => SetContact(point, normal, Vector3.zero);

	public void SetContact(Vector3 point, Vector3 normal, Vector3 surfaceVelocity)
	{
		grounded = true;
		contactPoint.point = point;
		contactPoint.normal = normal.sqrMagnitude > 0f ? normal.normalized : Vector3.up;
		contactVelocity = surfaceVelocity;
	}

	public void ClearContact()
	{
		grounded = false;
		contactVelocity = Vector3.zero;
	}

	private void FindParts()
	{
		if (suspensionParent == null && transform.parent != null)
		{
			suspensionParent = transform.parent.GetComponent<Suspension>();
		}
		if (suspensionParent != null && suspensionParent.wheel == null)
		{
			suspensionParent.wheel = this;
		}
		vp = GetComponentInParent<VehicleParent>();
		rb = GetComponentInParent<Rigidbody>();
	}

	private void FixedUpdate()
	{
		if (vp == null || rb == null)
		{
			FindParts();
		}
		if (!grounded || !connected || vp == null || rb == null || rb.isKinematic)
		{
			forwardSlip = 0f;
			sidewaysSlip = 0f;
			return;
		}

		Transform car = vp.transform;
		Vector3 normal = contactPoint.normal;
		Vector3 forward = Vector3.ProjectOnPlane(car.forward, normal).normalized;
		Vector3 right = Vector3.Cross(normal, forward);
		Vector3 velocity = rb.GetPointVelocity(transform.position) - contactVelocity;
		float forwardSpeed = Vector3.Dot(velocity, forward);
		float sideSpeed = Vector3.Dot(velocity, right);

		// Brakes: the brake input (unless it is driving the car in reverse), and the e-brake on the rear wheels.
		bool rear = car.InverseTransformPoint(transform.position).z < 0f;
		float brake = vp.brakeIsReverse && vp.reversing ? 0f : Mathf.Clamp01(vp.brakeInput);
		float grip = sidewaysFriction;
		if (rear)
		{
			brake = Mathf.Max(brake, vp.ebrakeInput);
			grip *= 1f - 0.8f * vp.ebrakeInput;
		}

		// Each grounded wheel takes its share of the change, so the car as a whole feels the full grip. The change
		// goes in as an acceleration, so every wheel of the step works from the same velocity.
		int share = Mathf.Max(1, F.GroundedWheels(vp));
		float dt = Time.fixedDeltaTime;
		float sideChange = -sideSpeed * Mathf.Clamp01(grip * GripRate * dt);
		float brakeChange = -Mathf.Sign(forwardSpeed) * Mathf.Min(Mathf.Abs(forwardSpeed), brake * forwardFriction * BrakeRate * dt);
		rb.AddForce((right * sideChange + forward * brakeChange) / (share * dt), ForceMode.Acceleration);

		sidewaysSlip = sideSpeed;
		forwardSlip = brake * forwardSpeed;
	}
}
