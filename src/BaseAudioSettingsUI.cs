/*
 * Builds the audio settings page on top of the base toggle page. It makes an effects slider and a
 * music slider in one container, each starting at the stored volume and sending changes to the
 * audio system.
 */
using UnityEngine;

/// <summary>
/// Settings menu state
/// </summary>
public class BaseAudioSettingsUI : BaseToggleUI
{
    protected SliderSetting musicSetting;

    protected override void OnInitialize()
    {
        base.OnInitialize();

        SliderSetting sfxSetting = CreateSliderSetting();
        musicSetting = CreateSliderSetting();

        SettingContainer container = CreateContainer();
        container.Add(sfxSetting);
        container.Add(musicSetting);

        // Setup
        sfxSetting.Setup("settings-audio-sfx", PlayerData.VolumeSFX, OnSlideSFX, true);
        musicSetting.Setup("settings-audio-music", PlayerData.VolumeMusic, OnSlideMusic, true);
        ActiveNavigationOptions.Add(container);

        PlayerData.MuteMusic = false;
        PlayerData.MuteSFX = false;
    }

    private void OnSlideMusic(float value, SliderSetting setting)
    {
        Singleton<Audio>.Instance.SetMusicVolume(value);

        // Shows the value as a rounded percent: 0.456 reads 46%.
        setting.Value = Mathf.RoundToInt(value * 100) + "%";
    }

    private void OnSlideSFX(float value, SliderSetting setting)
    {
        Singleton<Audio>.Instance.SetSFXVolume(value);

        setting.Value = Mathf.RoundToInt(value * 100) + "%";
    }
}
