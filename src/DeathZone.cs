/*
 * Respawns any car that enters the trigger. Entries are ignored for one second after the zone is
 * created and for one second after each respawn.
 */
using UnityEngine;

public class DeathZone : MonoBehaviour
{
	private float functionalAfter = 1f;

	private void Update()
	{
		functionalAfter -= Time.deltaTime;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (functionalAfter > 0f)
		{
			return;
		}
		if (other.CompareTag("Car"))
		{
			functionalAfter = 1f;
			VehicleParent vehicle = other.GetComponentInParent<VehicleParent>();
			if (vehicle != null)
			{
				int vehicleIndex = Singleton<Car>.Instance.GetVehicleIndex(vehicle);
				Singleton<Car>.Instance.RespawnCar(vehicleIndex);
			}
		}
	}
}
