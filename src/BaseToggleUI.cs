/*
 * Base settings page. It keeps settings in display order, cloned from hidden templates under one
 * container, and links them with the exit button into a vertical navigation loop. Subclasses
 * create settings in OnInitialize, add them to ActiveNavigationOptions and call
 * InitializeNavigation. Cancel first releases a slider that has locked navigation; otherwise it
 * leaves through OnExitTapped. A platform change refreshes every setting's text and the exit
 * label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Settings menu state
/// </summary>
public class BaseToggleUI : GuiState
{
    public System.Action OnExitTapped;

    [SerializeField]
    private Button exitButton;

    [SerializeField]
    private Text exitButtonLabel;

    [SerializeField]
    private Transform settingsContainer;

    [SerializeField]
    private ToggleSetting toggleTemplate;

    [SerializeField]
    private SliderSetting sliderTemplate;

    [SerializeField]
    private SettingContainer settingsContainerTemplate;

    /// <summary>
    /// List order is the vertical navigation order.
    /// </summary>
    protected System.Collections.Generic.List<ISetting> ActiveNavigationOptions = new System.Collections.Generic.List<ISetting>();

    /// <summary>
    /// Kept so the exit label can be looked up again when the platform changes.
    /// </summary>
    private string exitButtonKey = "settings-back";

    protected override void OnInitialize()
    {
        exitButton.onClick.AddListener(OnTapExit);

        // Templates are hidden so only their clones appear. The slider template is optional.
        toggleTemplate.SetActive(false);
        settingsContainerTemplate.SetActive(false);
        if (sliderTemplate != null) sliderTemplate.SetActive(false);

        if (Singleton<Localization>.Exists)
        {
            Singleton<Localization>.Instance.OnPlatformChanged += OnPlatformChanged;
            SetExitButtonLabel(exitButtonKey);
        }
    }

    /// <summary>
    /// Builds a wrapping vertical loop and activates each setting. With settings A, B and C, down
    /// moves exit → A → B → C → exit, and up reverses it.
    /// </summary>
    protected void InitializeNavigation()
    {
        for (int i = 0; i < ActiveNavigationOptions.Count; i++)
        {
            if (i == 0)
            {
                ActiveNavigationOptions[i].SetUpDownNavigation(exitButton, ActiveNavigationOptions[i + 1].Selectable);
            }
            else if (i == ActiveNavigationOptions.Count - 1)
            {
                ActiveNavigationOptions[i].SetUpDownNavigation(ActiveNavigationOptions[i - 1].Selectable, exitButton);
            }
            else
            {
                ActiveNavigationOptions[i].SetUpDownNavigation(ActiveNavigationOptions[i - 1].Selectable, ActiveNavigationOptions[i + 1].Selectable);
            }
            ActiveNavigationOptions[i].SetActive(true);
        }

        var nav = exitButton.navigation;
        nav.mode = Navigation.Mode.Explicit;
        nav.selectOnUp = ActiveNavigationOptions[ActiveNavigationOptions.Count - 1].Selectable;
        nav.selectOnDown = ActiveNavigationOptions[0].Selectable;
        exitButton.navigation = nav;
    }

    protected ToggleSetting CreateToggleSetting()
    {
        return Instantiate(toggleTemplate, settingsContainer);
    }

    protected SliderSetting CreateSliderSetting()
    {
        return Instantiate(sliderTemplate, settingsContainer);
    }

    protected SettingContainer CreateContainer()
    {
        return Instantiate(settingsContainerTemplate, settingsContainer);
    }

    protected void SetExitButtonLabel(string key)
    {
        exitButtonKey = key;
        exitButtonLabel.text = Singleton<Localization>.Instance.LocalizationModel.GetText(key);
    }

    /// <summary>
    /// Submit on a selected slider locks its navigation, so left and right step its value until a
    /// cancel unlocks it. Nothing happens when nothing is selected, the selection isn't a slider or
    /// the slider is already locked.
    /// </summary>
    protected override void OnSubmitInput()
    {
        if (EventSystem.current.currentSelectedGameObject == null)
            return;

        SliderSetting selectedSlider = EventSystem.current.currentSelectedGameObject.GetComponent<SliderSetting>();
        if (selectedSlider == null || selectedSlider.NavigationLocked)
            return;

        selectedSlider.LockNavigation(true);
    }

    /// <summary>
    /// The first cancel unlocks a locked slider, and a second cancel exits.
    /// </summary>
    protected override void OnCancelInput()
    {
        if (EventSystem.current.currentSelectedGameObject != null)
        {
            SliderSetting selectedSlider = EventSystem.current.currentSelectedGameObject.GetComponent<SliderSetting>();
            if (selectedSlider != null && selectedSlider.NavigationLocked)
            {
                selectedSlider.LockNavigation(false);
                return;
            }
        }

        OnTapExit();
    }

    private void OnPlatformChanged(Localization.Platform platform)
    {
        foreach (var navigation in ActiveNavigationOptions)
        {
            navigation.UpdateCopy();
        }
        SetExitButtonLabel(exitButtonKey);
    }

    private void OnTapExit()
    {
        Audio.PlayButtonSound();
        if (OnExitTapped != null)
            OnExitTapped();
    }
}
