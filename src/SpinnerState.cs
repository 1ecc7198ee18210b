using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The coin spinner. Opening it spins once for Coins.SPIN_PRICE, which is refused with fewer coins. The wheel has
/// Coins.SPIN_CARS_AMOUNT car slots while a spinner car is locked, Coins.SPIN_CUSTOMIZATIONS_AMOUNT customization
/// slots while a spinner customization is locked, and Coins.SPIN_COINS_AMOUNT coin slots. It lands on a car by
/// SPIN_CAR_CHANCE, else on a customization by SPIN_CUSTOMIZATION_CHANCE, else on coins: high by
/// SPIN_COINS_HIGH_CHANCE, medium by SPIN_COINS_MEDIUM_CHANCE, else low.
/// </summary>
public class SpinnerState : StateWithData<SpinnerState.Data>
{
	public class Data : StateData
	{
		/// <summary>Goes back to the screen the spinner was opened from.</summary>
		public System.Action Back;
	}

	private enum Prize
	{
		Car,
		Customization,
		Coins
	}

	[SerializeField]
	private SpinnerUI spinnerUI;

	[SerializeField]
	private Car car;

	protected override void OnActivate()
	{
		spinnerUI.OnBackTapped += OnBackTapped;
		spinnerUI.SetActive(true);
		if (!Coins.HasEnough(Coins.SPIN_PRICE))
		{
			spinnerUI.ShowSpin(new List<string>(), -1, Localization.Instance.LocalizationModel.GetFormattedText("spinner-not-enough-coins", NumberFormat.ScoreToString(Coins.SPIN_PRICE)));
			return;
		}
		Coins.Remove(Coins.SPIN_PRICE);
		Spin();
		PlayerData.SaveCachedValues(true);
	}

	protected override void OnDeactivate()
	{
		spinnerUI.OnBackTapped -= OnBackTapped;
		spinnerUI.SetActive(false);
	}

	protected override void OnActiveUpdate()
	{
	}

	private void Spin()
	{
		LocalizationModel texts = Localization.Instance.LocalizationModel;
		bool carsLeft = !car.AllCarsInSpinnerOwned();
		List<CarCustomizationCategoryData> lockedItems = car.CarCustomizationsLibrary.GetAllLockedSpinnerCustomizations();
		Prize prize;
		string prizeText;
		if (carsLeft && Random.value < Coins.SPIN_CAR_CHANCE)
		{
			prize = Prize.Car;
			int index = car.GetAllCarModels().FindIndex(model => model.CarStatus == CarStatus.Locked);
			car.WinNextCar();
			prizeText = texts.GetFormattedText("spinner-prize-car", car.CarName(index));
		}
		else if (lockedItems.Count > 0 && Random.value < Coins.SPIN_CUSTOMIZATION_CHANCE)
		{
			prize = Prize.Customization;
			CarCustomizationCategoryData category = lockedItems.Random();
			CarCustomizationDataObject item = category.Items.Random();
			car.WinCustomization(category.Category, item);
			prizeText = texts.GetFormattedText("spinner-prize-customization", car.CustomizationName(category.Category, item.Id));
		}
		else
		{
			prize = Prize.Coins;
			float roll = Random.value;
			int coins = Coins.GetSpinCoinAmount(roll < Coins.SPIN_COINS_HIGH_CHANCE ? SpinnerCoinAmount.High
				: roll < Coins.SPIN_COINS_MEDIUM_CHANCE ? SpinnerCoinAmount.Medium : SpinnerCoinAmount.Low);
			Coins.Add(coins);
			spinnerUI.PlayCoinExplosion(coins);
			prizeText = texts.GetFormattedText("spinner-prize-coins", NumberFormat.ScoreToString(coins));
		}

		List<Prize> wheel = Enumerable.Repeat(Prize.Car, carsLeft ? Coins.SPIN_CARS_AMOUNT : 0)
			.Concat(Enumerable.Repeat(Prize.Customization, lockedItems.Count > 0 ? Coins.SPIN_CUSTOMIZATIONS_AMOUNT : 0))
			.Concat(Enumerable.Repeat(Prize.Coins, Coins.SPIN_COINS_AMOUNT)).ToList();
		int landed = wheel.IndexOf(prize) + Random.Range(0, wheel.Count(slot => slot == prize));
		spinnerUI.ShowSpin(wheel.ConvertAll(slot => texts.GetText("spinner-slot-" + slot.ToString().ToLower())), landed, prizeText);
	}

	private void OnBackTapped()
	{
		stateData.Back();
	}
}
