using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The spinner screen: the coin count, the wheel's slots with the one it landed on, the prize, and back. Coins won
/// fly to the coin count.
/// </summary>
public class SpinnerUI : WalletScreenUI
{
	[SerializeField]
	private Text slotsText;

	[SerializeField]
	private Text prizeText;

	[SerializeField]
	private UICoinsExplosion coinExplosion;

	/// <summary>Shows the wheel's slots, the one landed on in red, and the prize; no slots when nothing was spun.</summary>
	public void ShowSpin(List<string> slots, int landed, string prize)
	{
		if (landed >= 0)
		{
			slots[landed] = slots[landed].WrapInColor("red");
		}
		slotsText.text = string.Join(" | ", slots);
		prizeText.text = prize;
	}

	public void PlayCoinExplosion(int amount)
	{
		coinExplosion.Explode(amount, 0f, null);
	}
}
