using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's combo-banking countdown: after a stunt streak the combo is banked when the seconds run
/// out. Each pulse shows the seconds left, pops, and lets the ring run down towards the next second.
/// </summary>
public class MultiplayerComboTimerWidget : MonoBehaviour
{
	[SerializeField]
	private Image fillImage;

	[SerializeField]
	private Text secondsText;

	/// <summary>The seconds of a full ring: the largest count seen since the last reset.</summary>
	private int fullSeconds;

	private float Fill
	{
		get { return fillImage.fillAmount; }
		set { fillImage.fillAmount = value; }
	}

	public void SetCombo(int secondsRemaining)
	{
		if (secondsRemaining > fullSeconds)
		{
			fullSeconds = secondsRemaining;
		}

		secondsText.gameObject.SetActive(true);
		secondsText.text = secondsRemaining.ToString();
		secondsText.transform.DOKill(true);
		secondsText.transform.DOPunchScale(Vector3.one * 0.3f, 0.2f);

		DOTween.Kill(this);
		Fill = (float)secondsRemaining / fullSeconds;
		DOTween.To(() => Fill, value => Fill = value, (float)(secondsRemaining - 1) / fullSeconds, 1f).SetEase(Ease.Linear).SetTarget(this);
	}

	/// <summary>Empties the ring and forgets its length.</summary>
	public void ResetFill()
	{
		DOTween.Kill(this);
		fullSeconds = 0;
		Fill = 0f;
	}

	/// <summary>Hides the count and undoes any pop.</summary>
	public void ResetVisuals()
	{
		secondsText.transform.DOKill(true);
		secondsText.transform.localScale = Vector3.one;
		secondsText.gameObject.SetActive(false);
	}
}
