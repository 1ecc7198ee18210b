/*
 * Makes a coin bob up by height and spin forever. Both tweens are speed-based, so jumpSpeed and
 * rotSpeed act as rates. Sequence delays the start of each coin, so neighbouring coins move out of
 * step.
 */
using DG.Tweening;
using UnityEngine;

public class CoinMove : MonoBehaviour
{
	public int sequence;

	public float height = 1f;

	public float jumpSpeed = 1f;

	public float rotSpeed = 45f;

	public float jumpOffset = 0.5f;

	public float rotOffset = 0.5f;

	private void Start()
	{
		transform.DOLocalMoveY(transform.localPosition.y + height, jumpSpeed).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutSine)
			.SetDelay(sequence * jumpOffset)
			.SetSpeedBased();
		transform.DOLocalRotate(transform.rotation * (Vector3.up * 360f), rotSpeed, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear)
			.SetDelay(sequence * rotOffset)
			.SetSpeedBased();
	}
}
