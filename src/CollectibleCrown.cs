using System;
using UnityEngine;

/// <summary>
/// The crown of the capture-the-crown mode. Lying free, the first car to touch it reports its player;
/// the mode then attaches it to that car, where it rides above the roof until dropped (it is left hovering
/// where the car was, free to take again).
/// </summary>
public class CollectibleCrown : MonoBehaviour
{
	/// <summary>
	/// What the players' camera markers point at (the crown itself when not set)
	/// </summary>
	[SerializeField]
	private Transform markerTarget;
	/// <summary>
	/// Position above the carrying car
	/// </summary>
	[SerializeField]
	private Vector3 carryOffset = new Vector3(0f, 2f, 0f);
	/// <summary>
	/// Height above the car at which a dropped crown is left
	/// </summary>
	[SerializeField]
	private float dropHeight = 3f;

	private Action<int> onPlayerHit;
	private VehicleParent carrier;

	public Transform MarkerTarget
	{
		get { return markerTarget != null ? markerTarget : transform; }
	}

	public void Setup(Vector3 position, Action<int> onPlayerHit)
	{
		this.onPlayerHit = onPlayerHit;
		carrier = null;
		transform.position = position;
		transform.rotation = Quaternion.identity;
	}

	public void AttachToPlayer(VehicleParent player)
	{
		carrier = player;
		FollowCarrier();
	}

	public void Drop()
	{
		if (carrier != null)
		{
			transform.position = carrier.tr.position + Vector3.up * dropHeight;
			transform.rotation = Quaternion.identity;
		}

		carrier = null;
	}

	public void Destroy()
	{
		carrier = null;
		Destroy(gameObject);
	}

	private void LateUpdate()
	{
		if (carrier != null)
		{
			FollowCarrier();
		}
	}

	private void FollowCarrier()
	{
		transform.position = carrier.tr.position + carrier.tr.rotation * carryOffset;
		transform.rotation = carrier.tr.rotation;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (carrier != null || onPlayerHit == null || !other.CompareTag("Car"))
		{
			return;
		}

		VehicleParent vehicle = other.GetComponentInParent<VehicleParent>();
		if (vehicle != null)
		{
			onPlayerHit(vehicle.PlayerID);
		}
	}
}
