using UnityEngine;

namespace Host
{
	/// <summary>
	/// The level's flat ground at height 0, standing in for the engine's collisions: it holds the cars on it and
	/// gives their wheels contact while they touch it upright.
	/// </summary>
	public class Ground : MonoBehaviour
	{
		private const float CarHalfHeight = 0.5f;

		private void FixedUpdate()
		{
			foreach (VehicleParent car in FindObjectsOfType<VehicleParent>())
			{
				Rigidbody body = car.GetComponent<Rigidbody>();
				Vector3 position = body.position;
				bool touching = position.y <= CarHalfHeight + 0.05f;
				if (position.y < CarHalfHeight)
				{
					body.position = new Vector3(position.x, CarHalfHeight, position.z);
					Vector3 velocity = body.velocity;
					body.velocity = new Vector3(velocity.x, Mathf.Max(0f, velocity.y), velocity.z);
				}
				bool upright = Vector3.Dot(car.transform.up, Vector3.up) > 0.5f;
				foreach (Wheel wheel in car.Wheels)
				{
					if (touching && upright)
					{
						Vector3 point = wheel.transform.position;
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
