/*
 * Spins a letter the same way CoinMove spins a coin. It also bobs the letter bounceHeight above
 * and below its starting local position, one full cycle every bounceSpeed seconds of real time, so
 * the game's time scale does not affect the bob.
 */
using DG.Tweening;
using UnityEngine;

public class LetterMove : MonoBehaviour
{
	public int sequence;

	private Vector3 localPos;

	private Tween rotateTween;

	public float rotSpeed = 45f;

	public float rotOffset = 0.5f;

	public float bounceSpeed = 2f;

	public float bounceHeight = 0.3f;

	private void Start()
	{
		rotateTween = transform.DOLocalRotate(transform.rotation * (Vector3.up * 360f), rotSpeed, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear)
			.SetDelay(sequence * rotOffset)
			.SetSpeedBased();
		localPos = transform.localPosition;
	}

	private void Update()
	{
		Vector3 position = localPos;
		position.y += Mathf.Sin(Mathf.PI * 2f * Time.realtimeSinceStartup / bounceSpeed) * bounceHeight;
		transform.localPosition = position;
	}

	private void OnDestroy()
	{
		rotateTween?.Kill();
	}
}
