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
			base.transform.position = target.position - target.forward * distance;
			base.transform.LookAt(target.position);
			UpdatePosition();
		}
	}

	private void UpdatePosition()
	{
		if (target != null)
		{
			TargetPosition = target.position;
			if (TargetPosition.y <= floorheight)
			{
				TargetPosition = new Vector3(target.position.x, floorheight, target.position.z);
			}
			delta = base.transform.position - TargetPosition;
			delta = delta.normalized;
			base.transform.position = TargetPosition + delta * distance;
			if (base.transform.position.y <= floorheight)
			{
				base.transform.position = new Vector3(base.transform.position.x, floorheight, base.transform.position.z);
			}
			Vector3 forward = target.position - base.transform.position;
			base.transform.rotation = Quaternion.LookRotation(forward);
		}
		else if (menuLocation != null)
		{
			base.transform.position = menuLocation.position;
			base.transform.rotation = menuLocation.rotation;
		}
	}
}
