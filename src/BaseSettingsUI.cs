/*
 * Builds a settings screen whose first row holds SFX and music toggles, cloned from hidden
 * templates into one container that counts as a single navigation option. The protected members
 * let derived screens clone more rows, add them to ActiveNavigationOptions and then call
 * InitializeNavigation to link the rows vertically through the exit button. When the Localization
 * platform changes, each option refreshes its text and the exit label is reloaded from the last
 * key set. Both the exit button and cancel input play the button sound and raise OnExitTapped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseSettingsUI : GuiState
{
    /// <summary>
    /// Raised from both the exit button and cancel input; if nothing is subscribed, only the button
    /// sound plays.
    /// </summary>
    public Action OnExitTapped;

    [SerializeField]
    private Button exitButton;
    [SerializeField]
    private Text exitButtonLabel;
    [SerializeField]
    private Transform settingsContainer;

    [SerializeField] private ToggleSetting toggleTemplate;
    [SerializeField] private ToggleSettingContainer multipleToggleContainerTemplate;

    protected ToggleSetting musicSetting;

    /// <summary>
    /// List order is vertical navigation order: InitializeNavigation links each entry to its
    /// neighbours by index.
    /// </summary>
    protected List<ISetting> ActiveNavigationOptions = new List<ISetting>();

    /// <summary>
    /// Kept so OnPlatformChanged can reload the label using whatever key SetExitButtonLabel last
    /// stored.
    /// </summary>
    string exitButtonKey = "settings-back";

    protected override void OnInitialize()
    {
        exitButton.onClick.AddListener(OnTapMenu);

        // Clones of an inactive template start inactive, so rows stay hidden until
        // InitializeNavigation calls SetActive(true) on each.
        toggleTemplate.SetActive(false);
        multipleToggleContainerTemplate.SetActive(false);

        var setting = CreateSetting();
        musicSetting = CreateSetting();

        var container = CreateContainer();
        // Add reparents each toggle under the container and links the two toggles left and right.
        container.Add(setting);
        container.Add(musicSetting);

        setting.Setup("settings-audio-sfx", OnTapSFX, true);
        musicSetting.Setup("settings-audio-music", OnTapMusic, true);

        ActiveNavigationOptions.Add(container);

        // The subscription is skipped when no Localization instance exists.
        if (Singleton<Localization>.Exists)
        {
            Singleton<Localization>.Instance.OnPlatformChanged += OnPlatformChanged;
        }
    }

    private void OnPlatformChanged(Localization.Platform platform)
    {
        foreach (ISetting setting in ActiveNavigationOptions)
        {
            setting.UpdateCopy();
        }

        SetExitButtonLabel(exitButtonKey);
    }

    protected override void OnCancelInput()
    {
        OnTapMenu();
    }

    protected ToggleSetting CreateSetting()
    {
        return Instantiate(toggleTemplate, settingsContainer);
    }

    protected ToggleSettingContainer CreateContainer()
    {
        return Instantiate(multipleToggleContainerTemplate, settingsContainer);
    }

    protected void InitializeNavigation()
    {
        // With options A, B and C: A goes up to exit and down to B, B goes up to A and down to C,
        // and C goes up to B and down to exit, so moving up or down wraps through the exit button.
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

        // Navigation is a struct, so the edited copy must be assigned back at the end.
        Navigation exitNav = exitButton.navigation;
        exitNav.mode = Navigation.Mode.Explicit;
        exitNav.selectOnUp = ActiveNavigationOptions[ActiveNavigationOptions.Count - 1].Selectable;
        exitNav.selectOnDown = ActiveNavigationOptions[0].Selectable;

        exitButton.navigation = exitNav;
    }

    protected void SetExitButtonLabel(string key)
    {
        exitButtonKey = key;
        exitButtonLabel.text = Singleton<Localization>.Instance.LocalizationModel.GetText(key);
    }

    void OnTapMusic(bool toggleValue, ToggleSetting setting)
    {
        if (toggleValue)
        {
            Singleton<Audio>.Instance.ToggleMusic();
        }

        // The label follows the stored mute state rather than toggleValue, so a false value only
        // refreshes the text.
        setting.ValueKey = PlayerData.MuteMusic ? "settings-bool-mute" : "settings-bool-on";
    }

    void OnTapSFX(bool toggleValue, ToggleSetting setting)
    {
        if (toggleValue)
        {
            Singleton<Audio>.Instance.ToggleSFX();
        }

        setting.ValueKey = PlayerData.MuteSFX ? "settings-bool-mute" : "settings-bool-on";
    }

    void OnTapMenu()
    {
        Audio.PlayButtonSound();

        if(OnExitTapped != null)
        {
            OnExitTapped();
        }
    }
}
