using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A screen that shows the coin count, which follows every change of the wallet, and a back button (or cancel)
/// that it reports.
/// </summary>
public class WalletScreenUI : GuiState
{
	public Action OnBackTapped;

	[SerializeField]
	private Text coinInventory;

	[SerializeField]
	private Button backButton;

	protected override void OnInitialize()
	{
		backButton.onClick.AddListener(OnTapBack);
	}

	protected override void OnActivate()
	{
		OnCoinsUpdated();
		Coins.OnCoinsUpdated += OnCoinsUpdated;
	}

	protected override void OnDeactivate()
	{
		Coins.OnCoinsUpdated -= OnCoinsUpdated;
	}

	protected override void OnCancelInput()
	{
		OnTapBack();
	}

	private void OnCoinsUpdated()
	{
		coinInventory.text = NumberFormat.ScoreToString(Coins.Amount);
	}

	private void OnTapBack()
	{
		Audio.PlayButtonSound();
		if (OnBackTapped != null)
		{
			OnBackTapped();
		}
	}
}
