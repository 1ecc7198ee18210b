using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Stands in for the engine's contact reports that the game's cars make with each other and with trigger volumes.
	/// Two cars closer than a car's length touch: each gets OnCollisionEnter, with its front collider in the contact
	/// when the other car is ahead of it (its middle one otherwise). A car whose position enters a trigger collider's
	/// bounds sends OnTriggerEnter to the trigger's components. Each touch is reported once, when it begins.
	/// </summary>
	public class Contacts : MonoBehaviour
	{
		private const float CarLength = 3f;

		private HashSet<(Object, Object)> touching = new HashSet<(Object, Object)>();

		private void FixedUpdate()
		{
			VehicleParent[] cars = FindObjectsOfType<VehicleParent>();
			Collider[] triggers = FindObjectsOfType<Collider>().Where(c => c.isTrigger && c.gameObject.activeInHierarchy).ToArray();
			var now = new HashSet<(Object, Object)>();
			foreach (VehicleParent car in cars)
			{
				foreach (VehicleParent other in cars.Where(o => o != car && Vector3.Distance(o.transform.position, car.transform.position) < CarLength))
				{
					if (now.Add((car, other)) && !touching.Contains((car, other)))
					{
						Vector3 normal = (car.transform.position - other.transform.position).normalized;
						var contact = new ContactPoint(other.transform.position + normal, normal, Part(car, other), Part(other, car));
						PlayerLoop.Call(car.CarCollisionHandler, "OnCollisionEnter", new Collision(contact.otherCollider, new[] { contact }, car.rb.velocity - other.rb.velocity));
					}
				}
				Collider body = car.VehicleChanger.AllColliders[2];
				foreach (Collider trigger in triggers.Where(t => t.bounds.Contains(car.transform.position)))
				{
					if (now.Add((car, trigger)) && !touching.Contains((car, trigger)))
					{
						foreach (MonoBehaviour behaviour in trigger.GetComponents<MonoBehaviour>())
						{
							PlayerLoop.Call(behaviour, "OnTriggerEnter", body);
						}
					}
				}
			}
			touching = now;
		}

		/// <summary>The car's collider that meets the other car: the front one when the other is ahead.</summary>
		private static Collider Part(VehicleParent car, VehicleParent other)
		{
			Vector3 toOther = (other.transform.position - car.transform.position).normalized;
			return car.VehicleChanger.AllColliders[Vector3.Dot(car.transform.forward, toOther) > 0.7f ? 1 : 2];
		}
	}
}
