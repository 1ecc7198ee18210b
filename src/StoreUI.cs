/*
 * Builds the store screen on the wallet screen's coin count and back button, adding a free-coins
 * button and one button per paid item. OnInitialize wires each button once; OnActivate fills the
 * item labels, clears the last message and hides owned one-time items before the base class starts
 * following the wallet. The store state pushes the free-coins countdown every frame through
 * SetFreeCoinsTimeLeft, and after a paid purchase it refreshes the items and shows a message. Taps
 * play the button sound and are reported through OnFreeCoinsTapped or OnProductTapped, and nothing
 * else happens when no listener is attached.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store screen: the coin count, the free coins with the time left until they can be claimed again, one
/// button per item for sale, and back. The buttons only report taps; the store state decides what they give.
/// </summary>
public class StoreUI : WalletScreenUI
{
	/// <summary>
	/// The store state maps each value to a billing id and to what it gives; ProductId's default
	/// case returns the coin doubler's id, so a new value needs its own case there.
	/// </summary>
	public enum Product
	{
		CoinPackSmall,
		CoinPackMedium,
		CoinPackLarge,
		StarterPack,
		Cheats,
		CoinDoubler
	}

	public Action OnFreeCoinsTapped;

	public Action<Product> OnProductTapped;

	[SerializeField]
	private Text messageText;

	[SerializeField]
	private Button freeCoinsButton;

	[SerializeField]
	private Text freeCoinsText;

	[SerializeField]
	private Button coinPackSmallButton;

	[SerializeField]
	private Text coinPackSmallText;

	[SerializeField]
	private Button coinPackMediumButton;

	[SerializeField]
	private Text coinPackMediumText;

	[SerializeField]
	private Button coinPackLargeButton;

	[SerializeField]
	private Text coinPackLargeText;

	[SerializeField]
	private Button starterPackButton;

	[SerializeField]
	private Text starterPackText;

	[SerializeField]
	private Button cheatsButton;

	[SerializeField]
	private Text cheatsText;

	[SerializeField]
	private Button coinDoublerButton;

	[SerializeField]
	private Text coinDoublerText;

	/// <summary>
	/// Shows whether the free coins can be claimed now, or how long until they can.
	/// </summary>
	public void SetFreeCoinsTimeLeft(long secondsLeft)
	{
		LocalizationModel texts = Localization.Instance.LocalizationModel;
		// The store state's count goes negative once the timeout has passed, so anything not above
		// zero means the coins can be claimed now.
		if (secondsLeft <= 0)
		{
			freeCoinsButton.interactable = true;
			freeCoinsText.text = texts.GetFormattedText("store-freecoins", NumberFormat.ScoreToString(Coins.FREE_COINS_SHOP_AMOUNT));
		}
		else
		{
			freeCoinsButton.interactable = false;
			TimeSpan timeLeft = TimeSpan.FromSeconds(secondsLeft);
			// Whole hours come from TotalHours, so a wait over a day keeps counting hours instead
			// of wrapping; for example, 3725 seconds shows as 1:02:05.
			string time = string.Format("{0}:{1:00}:{2:00}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
			freeCoinsText.text = texts.GetFormattedText("store-freecoins-wait", time);
		}
	}

	/// <summary>
	/// The items bought once (starter pack, cheats, coin doubler) are hidden when they are owned.
	/// </summary>
	public void UpdateProducts()
	{
		starterPackButton.gameObject.SetActive(!PlayerData.StarterPackBought);
		cheatsButton.gameObject.SetActive(!PlayerData.BoughtCheats);
		coinDoublerButton.gameObject.SetActive(!PlayerData.CoinDoubler);
	}

	public void ShowMessage(string key)
	{
		messageText.text = Localization.Instance.LocalizationModel.GetText(key);
	}

	protected override void OnInitialize()
	{
		// The base hooks the back button; without this call back taps would not be reported.
		base.OnInitialize();
		freeCoinsButton.onClick.AddListener(OnTapFreeCoins);
		// Each delegate passes its own fixed product, so one handler serves all six item buttons.
		coinPackSmallButton.onClick.AddListener(delegate { OnTapProduct(Product.CoinPackSmall); });
		coinPackMediumButton.onClick.AddListener(delegate { OnTapProduct(Product.CoinPackMedium); });
		coinPackLargeButton.onClick.AddListener(delegate { OnTapProduct(Product.CoinPackLarge); });
		starterPackButton.onClick.AddListener(delegate { OnTapProduct(Product.StarterPack); });
		cheatsButton.onClick.AddListener(delegate { OnTapProduct(Product.Cheats); });
		coinDoublerButton.onClick.AddListener(delegate { OnTapProduct(Product.CoinDoubler); });
	}

	protected override void OnActivate()
	{
		LocalizationModel texts = Localization.Instance.LocalizationModel;
		coinPackSmallText.text = texts.GetFormattedText("store-coinpack", NumberFormat.ScoreToString(Coins.COIN_PACK_SMALL));
		coinPackMediumText.text = texts.GetFormattedText("store-coinpack", NumberFormat.ScoreToString(Coins.COIN_PACK_MEDIUM));
		coinPackLargeText.text = texts.GetFormattedText("store-coinpack", NumberFormat.ScoreToString(Coins.COIN_PACK_LARGE));
		starterPackText.text = texts.GetFormattedText("store-starterpack", NumberFormat.ScoreToString(Coins.STARTERPACK_COINS));
		cheatsText.text = texts.GetText("store-cheats");
		coinDoublerText.text = texts.GetText("store-coindoubler");
		// Clears a purchase message left from an earlier visit.
		messageText.text = string.Empty;
		UpdateProducts();
		// The base shows the coin count and follows wallet changes until deactivation.
		base.OnActivate();
	}


	private void OnTapFreeCoins()
	{
		Audio.PlayButtonSound();
		if (OnFreeCoinsTapped != null)
		{
			OnFreeCoinsTapped();
		}
	}

	private void OnTapProduct(Product product)
	{
		Audio.PlayButtonSound();
		if (OnProductTapped != null)
		{
			OnProductTapped(product);
		}
	}
}
