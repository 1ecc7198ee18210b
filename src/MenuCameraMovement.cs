using DG.Tweening;
using UnityEngine;

/// <summary>
/// The menu's idle camera drift: on the transform the menu camera follows, it slowly circles the menu
/// car while nobody touches anything, and glides back to where it was when the player is back.
/// </summary>
public class MenuCameraMovement : MonoBehaviour
{
	/// <summary>The point circled; the menu car's spawn when not set.</summary>
	[SerializeField]
	private Transform orbitCenter;

	[SerializeField]
	private float degreesPerSecond = 5f;

	[SerializeField]
	private float returnDuration = 0.5f;

	private bool moving;
	private Vector3 startPosition;
	private Quaternion startRotation;

	private Vector3 Center
	{
		get
		{
			Transform center = orbitCenter != null ? orbitCenter : Positions.CarMenuFallingSpawn;
			return center != null ? center.position : transform.position + transform.forward * 10f;
		}
	}

	public void MoveTransform()
	{
		if (moving)
		{
			return;
		}

		transform.DOKill(true);
		startPosition = transform.position;
		startRotation = transform.rotation;
		moving = true;
	}

	public void ResetMovement()
	{
		if (!moving)
		{
			return;
		}

		moving = false;
		transform.DOMove(startPosition, returnDuration).SetEase(Ease.OutQuart);
		transform.DORotate(startRotation.eulerAngles, returnDuration).SetEase(Ease.OutQuart);
	}

	private void Update()
	{
		if (moving)
		{
			transform.RotateAround(Center, Vector3.up, degreesPerSecond * Time.deltaTime);
		}
	}
}
