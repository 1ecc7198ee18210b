using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A burst of coin pictures: the coins spring out from here, then fly one after another to the coin
/// counter (the tween target), each with a coin sound, and vanish. When the last one lands the caller
/// is told. At most a handful of coins are drawn however large the amount.
/// </summary>
public class UICoinsExplosion : MonoBehaviour
{
	[SerializeField]
	private RectTransform tweenTarget;

	/// <summary>A hidden coin picture that each coin is cloned from.</summary>
	[SerializeField]
	private RectTransform coinTemplate;

	[SerializeField]
	private int maxCoins = 30;

	[SerializeField]
	private float burstRadius = 150f;

	[SerializeField]
	private float burstDuration = 0.3f;

	[SerializeField]
	private float flyDuration = 0.5f;

	[SerializeField]
	private float flyInterval = 0.03f;

	public RectTransform TweenTarget
	{
		get { return tweenTarget; }
		set { tweenTarget = value; }
	}

	private void Awake()
	{
		coinTemplate.gameObject.SetActive(false);
	}

	/// <summary>Bursts coins for the amount after the delay; onDone (may be null) runs when all have landed.</summary>
	public void Explode(int amount, float delay, Action onDone)
	{
		int count = Mathf.Clamp(amount, 0, maxCoins);
		if (count == 0)
		{
			if (onDone != null)
			{
				CoroutineHelper.Delay(onDone, delay);
			}
			return;
		}

		int left = count;
		void Land(RectTransform coin)
		{
			Destroy(coin.gameObject);
			Singleton<Audio>.Instance.PlayCoinSound();
			left--;
			if (left == 0 && onDone != null)
			{
				onDone();
			}
		}

		for (int i = 0; i < count; i++)
		{
			RectTransform coin = Instantiate(coinTemplate, coinTemplate.parent);
			coin.gameObject.SetActive(true);
			coin.anchoredPosition = coinTemplate.anchoredPosition;

			Vector2 burst = coin.anchoredPosition + UnityEngine.Random.insideUnitCircle * burstRadius;
			float wait = i * flyInterval;
			coin.DOAnchorPos(burst, burstDuration).SetDelay(delay).SetEase(Ease.OutQuad).OnComplete(() =>
			{
				if (tweenTarget == null)
				{
					Land(coin);
					return;
				}
				coin.DOMove(tweenTarget.position, flyDuration).SetDelay(wait).SetEase(Ease.InQuad).OnComplete(() => Land(coin));
			});
		}
	}
}
