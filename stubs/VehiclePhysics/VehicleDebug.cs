// Stand-in for the vehicle-physics package's VehicleDebug: the car's spawn pose and putting the car back there.
using System;
using UnityEngine;

/// <summary>
/// Sits on the car. The spawn pose starts as the car's pose when it wakes; the game sets it when it spawns the
/// car. A car that falls below <see cref="fallLimit"/> is reset to the spawn.
/// </summary>
public class VehicleDebug : MonoBehaviour
{
	public Vector3 SpawnPosition;
	public Quaternion SpawnRotation = Quaternion.identity;
	public float fallLimit = -100f;

	public event Action CarResetEvent;

	private void Awake()
	{
		SpawnPosition = transform.position;
		SpawnRotation = transform.rotation;
	}

	private void FixedUpdate()
	{
		if (transform.position.y < fallLimit)
		{
			ResetVehicle(true);
		}
	}

	/// <summary>
	/// Stops the car and puts it at its spawn pose (toSpawn) or, otherwise, upright 1 m above where it is,
	/// keeping its heading. Then raises <see cref="CarResetEvent"/>.
	/// </summary>
	public void ResetVehicle(bool toSpawn)
	{
		if (toSpawn)
		{
			transform.position = SpawnPosition;
			transform.rotation = SpawnRotation;
		}
		else
		{
			Vector3 up = GlobalControl.worldUpDir;
			Vector3 heading = Vector3.ProjectOnPlane(transform.forward, up);
			if (heading.sqrMagnitude < 1e-4f)
			{
				heading = Vector3.ProjectOnPlane(transform.up, up);
			}
			transform.position += up;
			transform.rotation = Quaternion.LookRotation(heading, up);
		}

		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null)
		{
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
		}
		CarResetEvent?.Invoke();
	}
}
