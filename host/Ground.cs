using UnityEngine;

namespace Host
{
	/// <summary>
	/// The level's flat ground at height 0, standing in for the engine's collisions: it holds the cars on it and
	/// gives contact to the wheels that touch it while the car is upright. A car lying on its roof or side stops
	/// sliding and turning.
	/// </summary>
	public class Ground : MonoBehaviour
	{
		private const float CarHalfHeight = 0.5f;
		private const float WheelRadius = 0.5f;
		private const float Margin = 0.05f;

		private void FixedUpdate()
		{
			foreach (VehicleParent car in FindObjectsOfType<VehicleParent>())
			{
				Rigidbody body = car.GetComponent<Rigidbody>();
				Vector3 position = body.position;
				bool touching = position.y <= CarHalfHeight + Margin;
				if (position.y < CarHalfHeight)
				{
					body.position = new Vector3(position.x, CarHalfHeight, position.z);
					Vector3 velocity = body.velocity;
					body.velocity = new Vector3(velocity.x, Mathf.Max(0f, velocity.y), velocity.z);
				}
				bool upright = Vector3.Dot(car.transform.up, Vector3.up) > 0.5f;
				if (touching && !upright && !body.isKinematic)
				{
					body.velocity = Vector3.MoveTowards(body.velocity, Vector3.zero, 10f * Time.fixedDeltaTime);
					body.angularVelocity = Vector3.zero;
				}
				foreach (Wheel wheel in car.Wheels)
				{
					Vector3 point = wheel.transform.position;
					if (upright && point.y <= WheelRadius + Margin)
					{
						wheel.SetContact(new Vector3(point.x, 0f, point.z), Vector3.up);
					}
					else
					{
						wheel.ClearContact();
					}
				}
			}
		}
	}
}
