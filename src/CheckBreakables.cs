using System;
using UnityEngine;

/// <summary>
/// A breakable level piece such as a cone: when a car runs into it, it is knocked loose (its body starts
/// moving with the car's speed) and OnHit is raised once. DisableBreakable makes it ignore cars; Reset puts
/// it back where it was saved and makes it breakable again.
/// </summary>
public class CheckBreakables : ResetObject
{
	public event Action<CheckBreakables> OnHit;

	[SerializeField]
	private string carTag = "Car";
	/// <summary>
	/// Upward speed given to the piece when it is knocked loose
	/// </summary>
	[SerializeField]
	private float knockUpSpeed = 3f;

	private Rigidbody rb;
	private bool breakable = true;
	private bool broken;
	private bool savedKinematic;
	private Vector3 savedPosition;
	private Quaternion savedRotation;

	public override void Reset()
	{
		breakable = true;
		broken = false;

		transform.position = savedPosition;
		transform.rotation = savedRotation;

		if (rb != null)
		{
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
			rb.isKinematic = savedKinematic;
		}
	}

	public override void Save()
	{
		savedPosition = transform.position;
		savedRotation = transform.rotation;

		if (rb != null)
		{
			savedKinematic = rb.isKinematic;
		}
	}

	/// <summary>
	/// Cars no longer break this piece (until Reset)
	/// </summary>
	public void DisableBreakable()
	{
		breakable = false;
	}

	private void Awake()
	{
		rb = GetComponent<Rigidbody>();
		Save();
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (!breakable || broken || collision.collider == null || !collision.collider.CompareTag(carTag))
		{
			return;
		}

		broken = true;

		if (rb != null)
		{
			VehicleParent vehicle = collision.collider.GetComponentInParent<VehicleParent>();
			rb.isKinematic = false;
			rb.velocity = (vehicle != null && vehicle.rb != null ? vehicle.rb.velocity : Vector3.zero) + Vector3.up * knockUpSpeed;
		}

		if (OnHit != null)
		{
			OnHit(this);
		}
	}
}
