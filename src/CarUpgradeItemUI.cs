/*
 * Shows one upgrade row with a level bar, a price and up/down/select buttons, and passes clicks to
 * callbacks supplied in Setup. UpdateItem refreshes the display from new data and can flash the
 * row. SetSelected enables or disables the controls from that data. Setup or UpdateItem must run
 * before SetSelected, because SetSelected reads Data.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CarUpgradeItemUI : MonoBehaviour
{
    public CarUpgradeData Data { get; private set; }
    public bool Selected { get; private set; }

    [SerializeField]
    private Text label;
    [SerializeField]
    private Image background;
    [SerializeField]
    private Button upgradeButton;
    [SerializeField]
    private Button downgradeButton;
    [SerializeField]
    private Button selectButton;
    [SerializeField]
    private CanvasGroup priceLabelCanvasGroup;
    [SerializeField]
    private Text priceLabel;
    [SerializeField]
    private Image[] bars;
    [SerializeField]
    private Image flashImage;

    [SerializeField]
    private Color ItemSelectedColor;
    [SerializeField]
    private Color ItemDeselectedColor;
    [SerializeField]
    private Color ActiveColor;
    [SerializeField]
    private Color InactiveColor;
    [SerializeField]
    private Color DisabledColor;

    private Action<CarUpgradeData> onUpgrade;
    private Action<CarUpgradeData> onDowngrade;
    private Action<CarUpgradeData> onSelect;

    public void Setup(CarUpgradeData data, Action<CarUpgradeData> onUpgrade, Action<CarUpgradeData> onDowngrade, Action<CarUpgradeData> onSelect)
    {
        Data = data;
        this.onUpgrade = onUpgrade;
        this.onDowngrade = onDowngrade;
        this.onSelect = onSelect;
    }

    public void UpdateItem(CarUpgradeData data, bool withFlash)
    {
        Data = data;

        label.text = Singleton<Localization>.Instance.LocalizationModel.GetText("carselect-upgrade-" + (int)data.Type);
        priceLabel.text = NumberFormat.ScoreToString(data.UpgradePrice());
        // The price turns red when Coins.HasEnough reports too few coins.
        priceLabel.color = Coins.HasEnough(data.UpgradePrice()) ? Color.white : Color.red;
        

        for (int i = 0; i < bars.Length; ++i)
        {
            // With five bars, Current 2 and Unlocked 4: bars 1–2 use the active colour, 3–4 the
            // inactive colour, and 5 the disabled colour.
            int level = i + 1;
            if (level <= data.Current)
            {
                bars[i].color = ActiveColor;
            }
            else if (level <= data.Unlocked)
            {
                bars[i].color = InactiveColor;
            }
            else
            {
                bars[i].color = DisabledColor;
            }
        }

        if (withFlash)
        {
            Flash();
        }
    }

    public void SetSelected(bool selected)
    {
        if (selected)
        {
            // The sound plays only when going from unselected to selected, because Selected is
            // updated after this check.
            if (!Selected)
            {
                Audio.PlayButtonSound();
            }
            
            priceLabelCanvasGroup.alpha = Data.NextUpgradeIsPurchase() ? 1.0f : 0.0f;
            upgradeButton.interactable = !Data.AtMax();
            downgradeButton.interactable = !Data.AtMin();
            // The select button is hidden while the row is selected, leaving only the upgrade and
            // downgrade buttons to act.
            selectButton.gameObject.SetActive(false);
        }
        else
        {
            priceLabelCanvasGroup.alpha = 0.0f;
            upgradeButton.interactable = false;
            downgradeButton.interactable = false;
            selectButton.gameObject.SetActive(true);
        }

        Selected = selected;
        background.color = selected ? ItemSelectedColor : ItemDeselectedColor;
    }

    void Awake()
    {
        upgradeButton.onClick.AddListener(OnUpgradeClicked);
        downgradeButton.onClick.AddListener(OnDowngradeClicked);
        selectButton.onClick.AddListener(OnSelectClicked);
    }

    void OnSelectClicked()
    {
        if (onSelect != null)
            onSelect(Data);
    }

    public void OnUpgradeClicked()
    {
        // These handlers are public, so this check makes direct calls respect the same level
        // limits as the buttons.
        if (!upgradeButton.interactable)
            return;
        
        if (onUpgrade != null)
            onUpgrade(Data);
    }

    public void OnDowngradeClicked()
    {
        if (!downgradeButton.interactable)
            return;
        
        if (onDowngrade != null)
            onDowngrade(Data);
    }

    void Flash(float intensity = 0.5f)
    {
        flashImage.DOKill();
        // A zero-duration fade jumps the flash to half alpha, and the next fade brings it back to
        // transparent over 0.25 seconds.
        flashImage.DOFade(0.5f, 0.0f);
        flashImage.DOFade(0.0f, 0.25f).SetEase(Ease.InSine);
    }
}
