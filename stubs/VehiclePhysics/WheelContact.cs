// Stand-in for the vehicle-physics package's wheel contact: where and on what slope a wheel touches the ground.
using UnityEngine;

public struct WheelContact
{
	public Vector3 point;
	public Vector3 normal;
}
