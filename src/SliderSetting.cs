/*
 * Runs one settings row built on a Unity UI Slider. Setup translates the label, hooks the slider's
 * change event and reports the starting value. After that, every change passes through
 * OnSlideChanged to onSlide along with this row, so the callback can write the value text through
 * Value or ValueKey. DecreaseBy steps the slider down with wrap-around, and LockNavigation swaps
 * the slider's navigation out and back.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SliderSetting : MonoBehaviour, ISetting {
    [SerializeField] private Slider slider;
    [SerializeField] private Text label;
    [SerializeField] private Text value;
    
    private string key;
    private string[] values;
    
    private UnityAction<float, SliderSetting> onSlide;

    public Navigation Navigation {
        get { return slider.navigation; }
        set { slider.navigation = value; }
    }

    public string ValueKey {
        set {
            this.value.text = Singleton<Localization>.Instance.LocalizationModel.GetText(value);
        }
    }

    public string Value {
        set { this.value.text = value; }
    }

    public Selectable Selectable {
        get { return slider; }
    }

    public Transform Transform {
        get { return transform; }
    }

    private Navigation originalNavigation;
    private bool navigationLocked = false;
    public bool NavigationLocked { get; private set; }

    public void SetInteractable(bool interactable) {
        slider.interactable = interactable;
    }

    /// <summary>
    /// Locking saves the current navigation and sets Mode.None, so directional input cannot leave
    /// the slider. Unlocking restores whatever the most recent lock saved.
    /// </summary>
    public void LockNavigation(bool locked) {
        if (locked) {
            originalNavigation = Navigation;
            Navigation = new Navigation() {
                mode = Navigation.Mode.None
            };
        } else {
            Navigation = originalNavigation;
        }

        NavigationLocked = locked;
    }

    /// <summary>
    /// Wraps to maxValue only when the slider already sits at or below minValue. With range 0–10
    /// and amount 1, value 3 becomes 2 and value 0 becomes 10. Unity clamps the assignment, so 0.5
    /// lands on 0 and the next call wraps. A change also fires OnSlideChanged, so onSlide can run
    /// twice per call. Setup must run first, because onSlide is invoked here without a null check.
    /// </summary>
    public void DecreaseBy(float amount) {
        if (slider.value <= slider.minValue) {
            slider.value = slider.maxValue;
        } else {
            slider.value -= amount;
        }

        Audio.PlayButtonSound();
        onSlide.Invoke(slider.value, this);
    }

    public void SetActive(bool active) {
        gameObject.SetActive(active);
    }

    public void Setup(string labelKey, float initialValue, UnityAction<float, SliderSetting> onSlide, bool hasValue = true) {
        this.onSlide = onSlide;
        this.key = labelKey;
        this.label.text = Singleton<Localization>.Instance.LocalizationModel.GetText(labelKey);
        // The listener is added before the value is assigned, so a changing assignment reaches
        // onSlide. The explicit call below covers an unchanged value. Each Setup call adds another
        // listener.
        slider.onValueChanged.AddListener(OnSlideChanged);
        slider.value = initialValue;
        onSlide.Invoke(slider.value, this);
        
        if (!hasValue) {
            value.gameObject.SetActive(false);
        }
    }

    private void OnSlideChanged(float sliderValue) {
        if (onSlide != null) {
            onSlide(sliderValue, this);
        }
    }

    public void SetUpDownNavigation(Selectable up, Selectable down) {
        var nav = slider.navigation;
        nav.mode = Navigation.Mode.Explicit;
        nav.selectOnUp = up;
        nav.selectOnDown = down;
        slider.navigation = nav;
    }

    /// <summary>
    /// Replaying the current value lets the callback rewrite the value text after the label is
    /// re-translated.
    /// </summary>
    void ISetting.UpdateCopy() {
        if (Singleton<Localization>.Exists) {
            label.text = Singleton<Localization>.Instance.LocalizationModel.GetText(key);
        }

        if (onSlide != null)
        {
            onSlide(slider.value, this);
        }
    }
}
