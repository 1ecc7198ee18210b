/*
 * Keeps the transform at a fixed distance from a target, facing it and never below floorheight.
 * With no target, it snaps to menuLocation instead.
 */
using UnityEngine;

public class KeepConstantDistance : MonoBehaviour
{
	public float distance;

	public Transform target;

	public Transform menuLocation;

	public float floorheight;

	private Vector3 delta;

	private Vector3 TargetPosition;

	private void Awake()
	{
		Initialize();
	}

	private void LateUpdate()
	{
		UpdatePosition();
	}

	public void Initialize()
	{
		if (target != null)
		{
			transform.position = target.position - target.forward * distance;
			transform.LookAt(target.position);
			UpdatePosition();
		}
	}

	private void UpdatePosition()
	{
		if (target != null)
		{
			TargetPosition = target.position;
			// The aim point is first raised to the floor, so a target at y=-2 with floorheight 0
			// gives y=0. The camera then keeps its current direction from that point at the set
			// distance, and its own height is floored too. It still looks at the target's real
			// position.
			if (TargetPosition.y <= floorheight)
			{
				TargetPosition = new Vector3(target.position.x, floorheight, target.position.z);
			}
			delta = transform.position - TargetPosition;
			delta = delta.normalized;
			transform.position = TargetPosition + delta * distance;
			if (transform.position.y <= floorheight)
			{
				transform.position = new Vector3(transform.position.x, floorheight, transform.position.z);
			}
			Vector3 forward = target.position - transform.position;
			transform.rotation = Quaternion.LookRotation(forward);
		}
		else if (menuLocation != null)
		{
			transform.position = menuLocation.position;
			transform.rotation = menuLocation.rotation;
		}
	}
}
