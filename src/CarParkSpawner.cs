/*
 * Fills each child slot with a copy of the default car, hides the slot's own children and steps
 * each copy a different number of cars forward.
 */
using UnityEngine;

public class CarParkSpawner : MonoBehaviour
{
	private VehicleParent vehiclePrefab;
	
	void Start() 
	{
		vehiclePrefab = Resources.Load<VehicleParent>("Cars/DefaultCar");

		for(int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			foreach(Transform childOfChild in child)
				childOfChild.gameObject.SetActive(false);

			var newCar = GameObject.Instantiate(vehiclePrefab, child.position, child.rotation, child);
			// Slot i advances i+1 times, so slot 0 steps once and slot 2 three times.
			for(int j = 0; j < i + 1; j++)
				newCar.VehicleChanger.NextCarDebug();
				
			var projector = newCar.GetComponentInChildren<Projector>();
			projector.enabled = false;
		}
	}

	/// <summary>
	/// Editor menu actions that step every spawned car at once.
	/// </summary>
	[ContextMenu("NextCarAll")]
	void NextCarAll()
	{
		VehicleParent[] vehicles = gameObject.GetComponentsInChildren<VehicleParent>();
		foreach(var v in vehicles)
			v.VehicleChanger.NextCarDebug();
	}
	
	[ContextMenu("PreviousCarAll")]
	void PreviousCarAll()
	{
		VehicleParent[] vehicles = gameObject.GetComponentsInChildren<VehicleParent>();
		foreach(var v in vehicles)
			v.VehicleChanger.PreviousCarDebug();
	}
}
