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
			VehicleParent componentInParent = other.GetComponentInParent<VehicleParent>();
			if (componentInParent != null)
			{
				int vehicleIndex = Singleton<Car>.Instance.GetVehicleIndex(componentInParent);
				Singleton<Car>.Instance.RespawnCar(vehicleIndex);
			}
		}
	}
}
