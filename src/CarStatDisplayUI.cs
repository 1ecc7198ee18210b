/*
 * Builds one stat bar for each CarUpgradeType value and fills the bars from a CarConfig. It also
 * slides the panel open or closed. Initialize must run once before Show. Calling it again would
 * clone a second set of items.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CarStatDisplayUI : MonoBehaviour
{
	[SerializeField]
	private CarStatItemUI statItemTemplate;

	[SerializeField]
	private Button openCloseButton;
	[SerializeField]
	private RectTransform statDisplayContainer;
	[SerializeField]
	private RectTransform arrows;
	[SerializeField]
	private Text buttonText;
	private bool opened;

	private List<CarStatItemUI> statItems = new List<CarStatItemUI>();

	public void Initialize()
	{
		Array upgradeTypes = Enum.GetValues(typeof(CarUpgradeType));
		foreach (var upgradeType in upgradeTypes)
		{
			SpawnStatItem((CarUpgradeType)upgradeType);
		}

		// The template is hidden only after cloning, so the clones are not copied from an inactive
		// object.
		statItemTemplate.gameObject.SetActive(false);

		openCloseButton.onClick.AddListener(OnOpenCloseButton);

		// The current platform is applied straight away, and later platform changes are followed
		// until OnDestroy unsubscribes.
		if (Singleton<Localization>.Exists)
		{
			OnPlatformChanged(Singleton<Localization>.Instance.CurrentPlatform);
			Singleton<Localization>.Instance.OnPlatformChanged += OnPlatformChanged;
		}
	}

	void OnDestroy()
	{
		if (Singleton<Localization>.Exists)
		{
			Singleton<Localization>.Instance.OnPlatformChanged -= OnPlatformChanged;
		}
	}

	void OnPlatformChanged(Localization.Platform platform)
    {
		// With a gamepad, the arrows are hidden and the button text is shown at once; otherwise
		// the reverse. Duration 0 applies the alpha immediately.
		if (platform == Localization.Platform.Gamepad)
        {
			arrows.gameObject.SetActive(false);
			buttonText.CrossFadeAlpha(1.0f, 0.0f, true);
		}
		else
        {
			arrows.gameObject.SetActive(true);
			buttonText.CrossFadeAlpha(0.0f, 0.0f, true);
		}
    }

	public void OnOpenCloseButton()
	{
		RectTransform openCloseButtonRect = openCloseButton.GetComponent<RectTransform>();
		// Stops any slide in progress, so repeated presses start from the current position.
		statDisplayContainer.DOKill();

		if (opened)
		{
			opened = false;
			// For a button 40 high and a container 200 high, closed targets y = -40 and open
			// targets -240, each over one second.
			statDisplayContainer.DOAnchorPosY(-openCloseButtonRect.sizeDelta.y, 1.0f, false);
			arrows.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
		}
		else
		{
			opened = true;
			statDisplayContainer.DOAnchorPosY(-openCloseButtonRect.sizeDelta.y - statDisplayContainer.sizeDelta.y, 1.0f, false);
			arrows.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
		}
	}

	public void Show(CarConfig config)
	{
		foreach (var stat in statItems)
		{
			switch (stat.Upgrade)
			{
				case CarUpgradeType.Speed:
					stat.Set(config.MaxSpeed.Factor(CarConfigurationType.MaxSpeed));
					break;
				case CarUpgradeType.Flip:
					stat.Set(config.FlipPower.Factor(CarConfigurationType.FlipPower));
					break;
				case CarUpgradeType.Boost:
					// Boost is inverted, so a lower burn rate gives a longer bar: a factor of 0.3
					// shows 0.7.
					var ratio = 1.0f - config.BoostBurnRate.Factor(CarConfigurationType.BoostBurnRate);
					stat.Set(ratio);
					break;
				case CarUpgradeType.Grip:
					// Grip is the mean of rear and front sideways friction: 0.6 and 0.8 give 0.7.
					var grip = ((config.RearSidewaysFriction.Factor(CarConfigurationType.WheelsRearSidewaysFriction) + config.FrontSidewaysFriction.Factor(CarConfigurationType.WheelsFrontSidewaysFriction)) / 2.0f);
					stat.Set(grip);
					break;
			}
		}
	}

	void SpawnStatItem(CarUpgradeType type)
	{
		var item = Instantiate<CarStatItemUI>(statItemTemplate, statItemTemplate.transform.parent);

		item.Setup(type);

		statItems.Add(item);
	}
}
