using System;
using UnityEngine;

/// <summary>
/// The checkpoint of the Baja multiplayer mode. It can be taken only after it has been moved to a spot;
/// the first car through it takes it (it hides until moved again) and the player's index is reported.
/// </summary>
public class CollectibleBaja : MonoBehaviour
{
	/// <summary>
	/// What is shown while the checkpoint can be taken
	/// </summary>
	[SerializeField]
	private GameObject visual;

	private Action<int> onPlayerHit;
	private bool available;

	public void Setup(Action<int> onPlayerHit)
	{
		this.onPlayerHit = onPlayerHit;
		SetAvailable(false);
	}

	public void MoveTo(Vector3 position)
	{
		transform.position = position;
		SetAvailable(true);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!available || !other.CompareTag("Car"))
		{
			return;
		}

		VehicleParent vehicle = other.GetComponentInParent<VehicleParent>();
		if (vehicle == null)
		{
			return;
		}

		SetAvailable(false);

		if (onPlayerHit != null)
		{
			onPlayerHit(vehicle.PlayerID);
		}
	}

	private void SetAvailable(bool value)
	{
		available = value;

		if (visual != null)
		{
			visual.SetActive(value);
		}
	}
}
