/*
 * Moves a camera that rises while turning toward a target, with a Perlin-noise shake.
 * SetLookTarget drops the camera startHeighDif below its current spot, then tweens it up to
 * yHeight above that spot. Reset kills the tween and puts the camera back at the saved spot.
 */
using DG.Tweening;
using UnityEngine;

public class FallingCam : MonoBehaviour
{
	public Transform lookAtTarget;

	private float t;

	public float yHeight = 1f;

	public float startHeighDif = 10f;

	public Vector3 originalPosition = Vector3.zero;

	public float heightDuration = 1f;

	public float lookAtSpeed = 1f;

	public float shakeDamp = 1f;

	public float shakeAmp = 1f;

	public void SetLookTarget(Transform tr)
	{
		lookAtTarget = tr;
		if (tr)
		{
			originalPosition = transform.position;
			transform.position = new Vector3(originalPosition.x, originalPosition.y - startHeighDif, originalPosition.z);
			transform.LookAt(tr);
			transform.DOMoveY(originalPosition.y + yHeight, heightDuration);
		}
	}

	private void Update()
	{
		if (lookAtTarget)
		{
			Quaternion to = Quaternion.LookRotation(lookAtTarget.position + Vector3.up * 0.5f - transform.position, Vector3.up);
			// Each shake axis lies in [-0.5, 0.5] before it is scaled, so the wobble is at most
			// half of shakeAmp degrees on each axis. A larger shakeDamp makes the noise change
			// more slowly.
			to *= Quaternion.Euler(Shake(shakeDamp) * shakeAmp);
			transform.rotation = Quaternion.Slerp(transform.rotation, to, lookAtSpeed * Time.deltaTime);
		}
	}

	public void Reset()
	{
		DOTween.Kill(transform);
		transform.position = originalPosition;
	}

	private Vector3 Shake(float shakeDamper)
	{
		t += Time.deltaTime;
		Vector3 result = Vector3.zero;
		result.x = Mathf.PerlinNoise(t / shakeDamper, 0f) - 0.5f;
		result.y = Mathf.PerlinNoise(0f, t / shakeDamper) - 0.5f;
		result.z = Mathf.PerlinNoise(t / shakeDamper, t / shakeDamper) - 0.5f;
		return result;
	}
}
