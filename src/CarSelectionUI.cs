/*
 * Presents the car selection screen and turns clicks and controller input into events, leaving the
 * decisions to whoever subscribes. A controller calls the Set/Show methods to fill in labels,
 * stats, coins and button states, and each button or input override raises the matching event.
 * Submit, cancel, option and alternate-option inputs share handlers with the on-screen buttons, so
 * both paths pass the same checks. currentCategory is written by SetCustomizationCategoryFocus and
 * read by UpdateCustomizationButtonIcon. OnInitialize must run before anything else, because it
 * wires the listeners and initializes the stat display and upgrade window.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CarSelectionUI : GuiState
{
	[SerializeField]
	private Button backButton;
	
	[Header("Customization references")]
	[SerializeField]
	private Text statusLabel;
	[SerializeField]
	private Text carLabel;
	[SerializeField]
	private Text customizationLabel;
	[SerializeField]
	private Button customizationLeftArrow;
	[SerializeField]
	private Button customizationRightArrow;

	[Header("Customization menu references")]
	[SerializeField]
	private Button customizationButton;
	[SerializeField]
	private Button upgradeButton;
	[SerializeField]
	private Text customizationInteractionLabel;
	[SerializeField]
	private Transform customizationMenu;
	[SerializeField]
	private CarUpgradeWindowUI upgradeWindow;

	[SerializeField]
	private Transform customizationDrawer;
	[SerializeField]
	private Button customizationWheelsButton;
	[SerializeField]
	private Button customizationSpoilerButton;
	[SerializeField]
	private Button customizationStickerButton;
	[SerializeField]
	private Text customizationWheelsText;
	[SerializeField]
	private Text customizationSpoilerText;
	[SerializeField]
	private Text customizationStickerText;

	[SerializeField]
	private RectTransform customizeIcon;
	[SerializeField]
	private RectTransform backIcon;

	[SerializeField]
	private CanvasGroup selectButtonGroup;

	[SerializeField]
	private GameObject coinAmountContainer;
	[SerializeField]
	private Text coinAmountLabel;

	[SerializeField]
	private CarStatDisplayUI carStatDisplay;

	public event Action ClickContinueEvent;
	public event Action ClickBackEvent;
	public event Action ClickCustomizationMenuButtonEvent;
	public event Action ClickUpgradeMenuButtonEvent;
	public event Action<CustomizationCategory> ClickCustomizationButtonEvent;
	public event Action<int> ChangeCustomizationEvent;
	public event Action<CarUpgradeData> ChangeCarUpgradeEvent;

	CustomizationCategory currentCategory;

	public void SetCar(string name)
	{
		// DOKill(true) finishes any running shake first, so the scale settles at its end value
		// before a new shake starts; the shake plays only when the name actually changes.
		carLabel.transform.DOKill(true);
		if (carLabel.text != name)
			carLabel.transform.DOShakeScale(0.1f, 0.1f, 10, 90);
		
		carLabel.text = name;
	}

	public void SetCarStats(CarConfig config)
	{
		carStatDisplay.Show(config);
	}

	public void ShowCarStats(bool show)
	{
		carStatDisplay.gameObject.SetActive(show);
	}

	protected override void OnSelectInput()
	{
		carStatDisplay.OnOpenCloseButton();
	}

	public void SetCustomization(string name)
	{
		customizationLabel.text = name;
		
		// Unlike SetCar, this shakes every time, even when the text is unchanged.
		customizationLabel.transform.DOKill(true);
		customizationLabel.transform.DOShakeScale(0.1f, 0.1f, 10, 90);
	}

	public void SetCustomizationEnabled(bool enabled)
	{
		customizationLabel.gameObject.SetActive(enabled);
		customizationDrawer.gameObject.SetActive(enabled);
	}

	public void SetCustomizationCategoriesEnabled(bool enableWheels, bool enableSpoiler, bool enableSticker)
	{
		customizationWheelsButton.interactable = enableWheels;
		// A disabled category's text takes the button's own disabledColor, so the text matches the
		// greyed-out button.
		customizationWheelsText.color = enableWheels ? Color.white : customizationWheelsButton.colors.disabledColor;

		customizationSpoilerButton.interactable = enableSpoiler;
		customizationSpoilerText.color = enableSpoiler ? Color.white : customizationSpoilerButton.colors.disabledColor;

		customizationStickerButton.interactable = enableSticker;
		customizationStickerText.color = enableSticker ? Color.white : customizationStickerButton.colors.disabledColor;
	}

	public void SetCustomizationInteractionLabel(string text)
	{
		customizationInteractionLabel.text = text;
	}

	public void SetCustomizationAvailable(bool available)
	{
		customizationMenu.gameObject.SetActive(available);

		// Both buttons shake whether the menu is being shown or hidden.
		customizationButton.transform.DOKill(true);
		customizationButton.transform.DOShakeScale(0.1f, 0.2f, 0, 90);

		upgradeButton.transform.DOKill(true);
		upgradeButton.transform.DOShakeScale(0.1f, 0.2f, 0, 90);
	}

	public void ShowCustomizationButton(bool show)
	{
		// The tween is completed before the button is hidden, so it does not stay at a mid-shake
		// scale.
		customizationButton.transform.DOKill(true);
		customizationButton.gameObject.SetActive(show);
	}

	public void ShowUpgradeButton(bool show)
	{
		upgradeButton.transform.DOKill(true);
		upgradeButton.gameObject.SetActive(show);
	}

	public void ShowStatusLabel(bool show)
	{
		statusLabel.gameObject.SetActive(show);
	}

	public void ShowCoinAmount(bool show)
	{
		coinAmountContainer.gameObject.SetActive(show);
	}

	public void SetStatusLabel(string text)
	{
		statusLabel.text = text;
	}

	public void SetSelectButtonVisible(bool visible)
	{
		// Only alpha changes, so the group's layout and any raycast or interactable settings stay
		// as they are.
		selectButtonGroup.alpha = visible ? 1.0f : 0.0f;
	}

	public void SetCustomizationCategoryFocus(CustomizationCategory category)
	{
		// The category must be stored before the switch, because UpdateCustomizationButtonIcon
		// below reads currentCategory.
		currentCategory = category;

		switch (category)
		{
			case CustomizationCategory.Car:
			// Car, and any value not listed, hands selection to
			// SelectElementForControllerInput(false) instead of focusing a category button.
			default:
				SelectElementForControllerInput(false);
				break;

			case CustomizationCategory.Wheels:
				customizationWheelsButton.Select();
				break;

			case CustomizationCategory.Spoiler:
				customizationSpoilerButton.Select();
				break;

			case CustomizationCategory.Sticker:
				customizationStickerButton.Select();
				break;
		}

		UpdateCustomizationButtonIcon();
	}

	public void ShowUpgradeWindowForCar(string carId)
	{
		// While the upgrade window is open, the customization button and the select group are
		// hidden; HideUpgradeWindow restores both.
		customizationButton.gameObject.SetActive(false);
		SetSelectButtonVisible(false);

		upgradeWindow.ShowForCar(carId);
	}

	public void HideUpgradeWindow()
	{
		customizationButton.gameObject.SetActive(true);
		SetSelectButtonVisible(true);
		upgradeWindow.Hide();
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		backButton.onClick.AddListener(OnClickBackButton);
		
		customizationButton.onClick.AddListener(OnClickCustomizationMenuButton);
		upgradeButton.onClick.AddListener(OnClickUpgradeMenuButton);
		
		customizationLeftArrow.onClick.AddListener(OnClickCustomizationArrowLeft);
		customizationRightArrow.onClick.AddListener(OnClickCustomizationArrowRight);

		carStatDisplay.Initialize();

		// Each category button raises the shared event with its own fixed category.
		customizationWheelsButton.onClick.AddListener(delegate { if (ClickCustomizationButtonEvent != null) ClickCustomizationButtonEvent(CustomizationCategory.Wheels); });
		customizationSpoilerButton.onClick.AddListener(delegate { if (ClickCustomizationButtonEvent != null) ClickCustomizationButtonEvent(CustomizationCategory.Spoiler); });
		customizationStickerButton.onClick.AddListener(delegate { if (ClickCustomizationButtonEvent != null) ClickCustomizationButtonEvent(CustomizationCategory.Sticker); });

		// Sets the icons and select-group alpha for currentCategory's initial value before any
		// focus call.
		UpdateCustomizationButtonIcon();

		upgradeWindow.Initialize();
		upgradeWindow.OnUpgradeChanged += OnUpgradeChanged;

		if (PlatformDependent.NintendoSwitchOnDevice)
		{
			// On Switch hardware the back button is hidden; cancel input still raises
			// ClickBackEvent through OnCancelInput.
			backButton.gameObject.SetActive(false);
		}
		else
		{
			backButton.gameObject.SetActive(true);
		}
	}

	protected override void OnActivate()
	{
		// Sets the coin label instantly when the screen opens, so no scramble plays from a stale
		// value.
		UpdateCoinInventory(true);

		// The subscription exists only while the screen is active and is removed in OnDeactivate.
		Coins.OnCoinsUpdated += OnCoinsUpdated;
	}

	protected override void OnDeactivate()
	{
		Coins.OnCoinsUpdated -= OnCoinsUpdated;
	}

	void OnCoinsUpdated()
	{
		UpdateCoinInventory();
	}

	public void UpdateCoinInventory(bool instant = false)
	{
		// DOKill(false) stops a running scramble without jumping to its end, so the new value
		// replaces it.
		coinAmountLabel.DOKill(false);

		if (instant)
		{
			coinAmountLabel.text = NumberFormat.ScoreToString(Coins.Amount);
		}
		else
		{
			// Scrambles numeric characters toward the new amount over 0.5 seconds with an InQuad
			// ease.
			coinAmountLabel.DOText(NumberFormat.ScoreToString(Coins.Amount), 0.5f, false, ScrambleMode.Numerals).SetEase(Ease.InQuad);
		}
	}

	void OnUpgradeChanged(CarUpgradeData upgradeData)
	{
		// Forwards the upgrade window's change to subscribers of ChangeCarUpgradeEvent.
		if (ChangeCarUpgradeEvent != null)
			ChangeCarUpgradeEvent(upgradeData);
	}

	void OnClickBackButton()
	{
		if (ClickBackEvent != null)
			ClickBackEvent();
	}

	void UpdateCustomizationButtonIcon()
	{
		// With the Car category the customize icon and the select group are shown; with any other
		// category the back icon shows and the select group is fully transparent.
		backIcon.gameObject.SetActive(currentCategory != CustomizationCategory.Car);
		customizeIcon.gameObject.SetActive(currentCategory == CustomizationCategory.Car);

		selectButtonGroup.alpha = currentCategory == CustomizationCategory.Car ? 1.0f : 0.0f;
	}

	void ChangeCustomizationCategory(bool up)
	{
		CustomizationCategory desiredCategory;

		if (up)
		{
			desiredCategory = currentCategory.Previous();

			if (!CategoryInteractable(desiredCategory))
				desiredCategory = desiredCategory.Previous();
		}
		else
		{
			desiredCategory = currentCategory.Next();

			if (!CategoryInteractable(desiredCategory))
				desiredCategory = desiredCategory.Next();
		}

		ClickCustomizationButtonEvent(desiredCategory);
	}

	bool CategoryInteractable(CustomizationCategory cat)
	{
		switch (cat)
		{
			case CustomizationCategory.Wheels:
				return customizationWheelsButton.interactable;

			case CustomizationCategory.Spoiler:
				return customizationSpoilerButton.interactable;

			case CustomizationCategory.Sticker:
				return customizationStickerButton.interactable;

			default:
				return false;
		}
	}

	protected override void OnSubmitInput()
	{
		if (ClickContinueEvent != null)
			ClickContinueEvent();
	}

	protected override void OnCancelInput()
	{
		// Cancel input raises the same event as the back button.
		if (ClickBackEvent != null)
			ClickBackEvent();
	}

	protected override void OnOptionInput()
	{
		// Reuses the click handler, so the shortcut obeys the button's visibility check.
		OnClickCustomizationMenuButton();
	}

	protected override void OnAlternateOptionInput()
	{
		OnClickUpgradeMenuButton();
	}

	void OnClickCustomizationArrowLeft()
	{
		// -1 and +1 are steps through the customization options.
		if (ChangeCustomizationEvent != null)
			ChangeCustomizationEvent(-1);
	}

	void OnClickCustomizationArrowRight()
	{
		if (ChangeCustomizationEvent != null)
			ChangeCustomizationEvent(+1);
	}

	void OnClickCustomizationMenuButton()
	{
		// When the button is hidden, for example while the upgrade window is open, the controller
		// shortcut does nothing.
		if (!customizationButton.gameObject.activeSelf)
			return;
		
		// Selection is cleared before raising the event, so no element stays highlighted when the
		// menu changes.
		EventSystem.current.SetSelectedGameObject(null);
		
		if (ClickCustomizationMenuButtonEvent != null)
			ClickCustomizationMenuButtonEvent();
	}

	void OnClickUpgradeMenuButton()
	{
		if (!upgradeButton.gameObject.activeSelf)
			return;
		
		EventSystem.current.SetSelectedGameObject(null);
		
		if (ClickUpgradeMenuButtonEvent != null)
			ClickUpgradeMenuButtonEvent();
	}

	protected override void OnNavigateInput(MoveDirection direction)
	{
		// Runs base navigation first, then passes the direction to the upgrade window only while
		// it is open and DetectInput.ShowSelected is true.
		base.OnNavigateInput(direction);

		if (DetectInput.ShowSelected && upgradeWindow.gameObject.activeSelf)
		{
			upgradeWindow.Navigate(direction);
		}
	}
}
