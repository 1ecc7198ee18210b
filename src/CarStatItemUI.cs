/*
 * Shows one upgrade type's localized name and a horizontal bar whose length is a 0–1 factor.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CarStatItemUI : MonoBehaviour
{
    public CarUpgradeType Upgrade { get; private set; }

    [SerializeField]
    private RectTransform bar;
    [SerializeField]
    private Text label;

    public void Setup(CarUpgradeType upgrade)
    {
        Upgrade = upgrade;

        label.text = Singleton<Localization>.Instance.LocalizationModel.GetText("carselect-upgrade-" + (int)upgrade);
    }

    public void Set(float factor)
    {
        // The factor is clamped before it scales the bar's width: 1.3 gives a full bar and -0.2 an
        // empty one.
        bar.localScale = new Vector2(Mathf.Clamp01(factor), 1.0f);
    }
}
