using System;
using UnityEngine;

/// <summary>
/// The store. The free coins can be claimed once every FREE_COINS_SHOP_TIMEOUT_MINUTES. Every other item is paid
/// through the billing service, and is given only when the service reports the purchase as paid.
/// </summary>
public class StoreState : State
{
	[SerializeField]
	private StoreUI storeUI;

	[SerializeField]
	private Car car;

	protected override void OnActivate()
	{
		storeUI.OnBackTapped += OnBackTapped;
		storeUI.OnFreeCoinsTapped += OnFreeCoinsTapped;
		storeUI.OnProductTapped += OnProductTapped;
		storeUI.SetActive(true);
		storeUI.SetFreeCoinsTimeLeft(FreeCoinsSecondsLeft());
	}

	protected override void OnDeactivate()
	{
		storeUI.OnBackTapped -= OnBackTapped;
		storeUI.OnFreeCoinsTapped -= OnFreeCoinsTapped;
		storeUI.OnProductTapped -= OnProductTapped;
		storeUI.SetActive(false);
	}

	protected override void OnActiveUpdate()
	{
		storeUI.SetFreeCoinsTimeLeft(FreeCoinsSecondsLeft());
	}

	/// <summary>
	/// Seconds until the free coins can be claimed again; zero or less when they can be claimed now.
	/// </summary>
	private static long FreeCoinsSecondsLeft()
	{
		return Coins.FREE_COINS_SHOP_TIMEOUT_MINUTES * 60L - TimeHelper.SecondsElapsed(PlayerData.LastFreeCoinInShopTime);
	}

	private void OnFreeCoinsTapped()
	{
		if (FreeCoinsSecondsLeft() > 0)
		{
			return;
		}
		PlayerData.LastFreeCoinInShopTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Coins.Add(Coins.FREE_COINS_SHOP_AMOUNT);
		Singleton<Audio>.Instance.PlayFMOD("UI/CoinExplode");
		storeUI.SetFreeCoinsTimeLeft(FreeCoinsSecondsLeft());
	}

	private void OnProductTapped(StoreUI.Product product)
	{
		InAppPurchases.Purchase(ProductId(product), delegate(bool paid)
		{
			OnPurchaseDone(product, paid);
		});
	}

	/// <summary>
	/// The only place an item is given: the billing service's answer for a purchase.
	/// </summary>
	private void OnPurchaseDone(StoreUI.Product product, bool paid)
	{
		if (!paid)
		{
			if (IsActive)
			{
				storeUI.ShowMessage("store-purchase-failed");
			}
			return;
		}
		switch (product)
		{
			case StoreUI.Product.CoinPackSmall:
				Coins.Add(Coins.COIN_PACK_SMALL);
				break;
			case StoreUI.Product.CoinPackMedium:
				Coins.Add(Coins.COIN_PACK_MEDIUM);
				break;
			case StoreUI.Product.CoinPackLarge:
				Coins.Add(Coins.COIN_PACK_LARGE);
				break;
			case StoreUI.Product.StarterPack:
				PlayerData.StarterPackBought = true;
				Coins.Add(Coins.STARTERPACK_COINS);
				foreach (string carId in Coins.STARTERPACK_CARS)
				{
					car.WinCarById(carId);
				}
				break;
			case StoreUI.Product.Cheats:
				PlayerData.BoughtCheats = true;
				break;
			case StoreUI.Product.CoinDoubler:
				PlayerData.CoinDoubler = true;
				break;
		}
		PlayerData.HasMadeAnyPurchase = true;
		PlayerData.SaveCachedValues(true);
		if (IsActive)
		{
			storeUI.UpdateProducts();
			storeUI.ShowMessage("store-purchase-done");
		}
	}

	private static string ProductId(StoreUI.Product product)
	{
		switch (product)
		{
			case StoreUI.Product.CoinPackSmall:
				return "coinpack_small";
			case StoreUI.Product.CoinPackMedium:
				return "coinpack_medium";
			case StoreUI.Product.CoinPackLarge:
				return "coinpack_large";
			case StoreUI.Product.StarterPack:
				return "starterpack";
			case StoreUI.Product.Cheats:
				return "cheats";
			default:
				return "coindoubler";
		}
	}

	private void OnBackTapped()
	{
		stateMachine.GotoState<MenuState, MenuState.Data>(new MenuState.Data
		{
			MenuCarSpawnPosition = MenuCar.SpawnPosition.Standing
		});
	}
}
