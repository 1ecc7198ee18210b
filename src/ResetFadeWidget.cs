using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Covers one player's view when their car is put back on track, and fades away again.
/// </summary>
public class ResetFadeWidget : MonoBehaviour
{
	[SerializeField]
	private Image fadeImage;

	[SerializeField]
	private float fadeDuration = 0.5f;

	public void Activate()
	{
		fadeImage.DOKill();
		fadeImage.gameObject.SetActive(true);
		Color color = fadeImage.color;
		color.a = 1f;
		fadeImage.color = color;
		fadeImage.DOFade(0f, fadeDuration).SetEase(Ease.InQuad).OnComplete(() => fadeImage.gameObject.SetActive(false));
	}
}
