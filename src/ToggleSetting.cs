/*
 * Runs one settings row built on a Unity UI Button used as a toggle. The row stores no on/off
 * state of its own; it only reports to onToggle with a flag. True is passed only on a tap, after
 * the button sound. False comes from Setup and UpdateCopy, so the callback can tell a change
 * request from a request to show the current state.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ToggleSetting : MonoBehaviour, ISetting {
    [SerializeField] private Button toggle;
    [SerializeField] private Text label;
    [SerializeField] private Text value;
    
    private string key;
    private string[] values;
    
    private UnityAction<bool, ToggleSetting> onToggle;

    public Navigation Navigation {
        get { return toggle.navigation; }
        set { toggle.navigation = value; }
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
        get { return toggle; }
    }

    public Transform Transform {
        get { return transform; }
    }

    public void SetInteractable(bool interactable) {
        toggle.interactable = interactable;
    }

    public void SetActive(bool active) {
        gameObject.SetActive(active);
    }

    /// <summary>
    /// Each call adds another click listener, so after two Setup calls one tap invokes onToggle
    /// twice. The false call below lets the callback fill in the value text immediately.
    /// </summary>
    public void Setup(string labelKey, UnityAction<bool, ToggleSetting> onToggle, bool hasValue = false) {
        this.onToggle = onToggle;
        this.key = labelKey;
        this.label.text = Singleton<Localization>.Instance.LocalizationModel.GetText(labelKey);
        toggle.onClick.AddListener(OnTapToggle);
        onToggle.Invoke(false, this);
        
        if (!hasValue) {
           value.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Explicit mode makes up/down go only to the given rows. Passing null for one side leaves no
    /// target in that direction.
    /// </summary>
    public void SetUpDownNavigation(Selectable up, Selectable down) {
        var nav = toggle.navigation;
        nav.mode = Navigation.Mode.Explicit;
        nav.selectOnUp = up;
        nav.selectOnDown = down;
        toggle.navigation = nav;
    }

    private void OnTapToggle() {
        if (onToggle != null) {
            Audio.PlayButtonSound();
            onToggle.Invoke(true, this);
        }
    }

    /// <summary>
    /// The label is refreshed only when a Localization instance exists. The replay passes false, so
    /// the callback redraws without treating it as a tap.
    /// </summary>
    void ISetting.UpdateCopy() {
        if (Singleton<Localization>.Exists) {
            label.text = Singleton<Localization>.Instance.LocalizationModel.GetText(key);
        }

        if (onToggle != null)
        {
            onToggle(false, this);
        }
    }
}
