using System;
using UnityEngine;

/// <summary>
/// A Christmas gift spawned in a run: the first car to drive through it picks it up (it disappears) and
/// OnHit is raised once.
/// </summary>
public class CollectibleGift : MonoBehaviour
{
	public event Action OnHit;

	private bool collected;

	private void OnTriggerEnter(Collider other)
	{
		if (collected || !other.CompareTag("Car") || other.GetComponentInParent<VehicleParent>() == null)
		{
			return;
		}

		collected = true;
		gameObject.SetActive(false);

		if (OnHit != null)
		{
			OnHit();
		}
	}
}
