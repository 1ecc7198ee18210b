using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The upgrade window of car selection: one row per upgrade of the car. A row can be stepped up (buying
/// the next level when it is not yet unlocked) or down; every change is reported with the row's data.
/// With a controller, up/down pick the row and right/left step it.
/// </summary>
public class CarUpgradeWindowUI : MonoBehaviour
{
	public event Action<CarUpgradeData> OnUpgradeChanged;

	/// <summary>A hidden row that the rows are cloned from, beside them.</summary>
	[SerializeField]
	private CarUpgradeItemUI itemTemplate;

	private readonly List<CarUpgradeItemUI> items = new List<CarUpgradeItemUI>();
	private int selectedIndex;

	/// <summary>Makes one row per kind of upgrade and hides the window.</summary>
	public void Initialize()
	{
		itemTemplate.gameObject.SetActive(false);
		foreach (CarUpgradeType type in Enum.GetValues(typeof(CarUpgradeType)))
		{
			CarUpgradeItemUI item = Instantiate(itemTemplate, itemTemplate.transform.parent);
			item.gameObject.SetActive(true);
			item.Setup(new CarUpgradeData(type), OnUpgrade, OnDowngrade, OnSelect);
			items.Add(item);
		}
		gameObject.SetActive(false);
	}

	/// <summary>Shows the car's upgrades, the first row selected.</summary>
	public void ShowForCar(string carId)
	{
		CarUpgradeData[] upgrades = PlayerData.GetCarUpgrades(carId);
		foreach (CarUpgradeItemUI item in items)
		{
			CarUpgradeData data = Array.Find(upgrades, upgrade => upgrade.Type == item.Data.Type);
			item.Setup(data ?? new CarUpgradeData(item.Data.Type), OnUpgrade, OnDowngrade, OnSelect);
			item.UpdateItem(item.Data, false);
		}
		gameObject.SetActive(true);
		Select(0);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Navigate(MoveDirection direction)
	{
		if (items.Count == 0)
		{
			return;
		}

		switch (direction)
		{
			case MoveDirection.Up:
				Select((selectedIndex - 1 + items.Count) % items.Count);
				break;
			case MoveDirection.Down:
				Select((selectedIndex + 1) % items.Count);
				break;
			case MoveDirection.Right:
				items[selectedIndex].OnUpgradeClicked();
				break;
			case MoveDirection.Left:
				items[selectedIndex].OnDowngradeClicked();
				break;
		}
	}

	private void Select(int index)
	{
		selectedIndex = index;
		for (int i = 0; i < items.Count; i++)
		{
			items[i].SetSelected(i == index);
		}
	}

	private void OnSelect(CarUpgradeData data)
	{
		Select(IndexOf(data));
	}

	/// <summary>A level not yet unlocked is bought first; without the coins nothing changes.</summary>
	private void OnUpgrade(CarUpgradeData data)
	{
		if (data.NextUpgradeIsPurchase())
		{
			int price = data.UpgradePrice();
			if (!Coins.HasEnough(price))
			{
				return;
			}
			Coins.Remove(price);
			Singleton<Audio>.Instance.PlayCoinSound();
		}
		data.Upgrade();
		Changed(data);
	}

	private void OnDowngrade(CarUpgradeData data)
	{
		data.Downgrade();
		Changed(data);
	}

	private void Changed(CarUpgradeData data)
	{
		int index = IndexOf(data);
		for (int i = 0; i < items.Count; i++)
		{
			// Prices turn red or white with the coins left, so every row is redrawn.
			items[i].UpdateItem(items[i].Data, i == index);
		}
		Select(index);

		if (OnUpgradeChanged != null)
		{
			OnUpgradeChanged(data);
		}
	}

	private int IndexOf(CarUpgradeData data)
	{
		return Mathf.Max(0, items.FindIndex(item => item.Data == data));
	}
}
