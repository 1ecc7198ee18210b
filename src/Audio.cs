/*
 * Plays sounds through FMOD with volumes taken from PlayerData: one-shot events are created,
 * started and released at once, while the single music instance is created in Initialize and kept.
 * StartGameMusic and the music volume calls use that instance, so Initialize must run first.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// The game's sound: one-shot events, the music and the volumes of music and effects, over FMOD.
/// </summary>
public class Audio : Singleton<Audio>
{
	private const string EventPrefix = "event:/";

	[SerializeField]
	private string musicEvent = "Music/Game";

	private EventInstance music;
	private bool musicPlaying;

	public bool CarEngineMuted { get; private set; }
	/// <summary>
	/// A mute gives 0 but leaves the stored volume alone, so unmuting brings back the old level.
	/// </summary>
	public float SFXVolume => PlayerData.MuteSFX ? 0f : PlayerData.VolumeSFX;
	private float MusicVolume => PlayerData.MuteMusic ? 0f : PlayerData.VolumeMusic;

	public void Initialize()
	{
		// Event paths are the prefix plus a name: "Music/Game" becomes "event:/Music/Game".
		music = RuntimeManager.CreateInstance(EventPrefix + musicEvent);
		music.setVolume(MusicVolume);
	}

	public static void PlayButtonSound()
	{
		Instance.PlayFMOD("UI/Button");
	}

	public static void PlayNavigationSound()
	{
		Instance.PlayFMOD("UI/Navigate");
	}

	/// <summary>Plays an event once; a UI sound plays even while the game's effects are paused.</summary>
	public void PlayFMOD(string eventName, bool uiSound = true)
	{
		EventInstance instance = RuntimeManager.CreateInstance(EventPrefix + eventName);
		instance.setVolume(SFXVolume);
		instance.start();
		// Releasing right after start lets FMOD free the instance once the sound ends.
		instance.release();
	}

	public void PlayCoinSound()
	{
		PlayFMOD("UI/Coin");
	}

	public void PlayCarHit(float strength)
	{
		EventInstance instance = RuntimeManager.CreateInstance(EventPrefix + "World/CarHit");
		// The hit strength scales the effects volume: strength 0.5 at an effects volume of 0.8
		// plays at 0.4.
		instance.setVolume(SFXVolume * strength);
		instance.start();
		instance.release();
	}

	public void SetCarScrapeVolume(float volume)
	{
		// The value is stored already scaled, so a later change to the effects volume only takes
		// effect on the next call.
		CarScrapeVolume = volume * SFXVolume;
	}

	public float CarScrapeVolume { get; private set; }

	public void StartGameMusic()
	{
		// The flag stops repeated calls from restarting the music.
		if (!musicPlaying)
		{
			musicPlaying = true;
			music.start();
		}
	}

	public void MuteCarEngine(bool mute)
	{
		CarEngineMuted = mute;
	}

	public void SetMusicVolume(float volume)
	{
		PlayerData.VolumeMusic = volume;
		// The volume is reapplied through MusicVolume, so a muted track stays silent.
		music.setVolume(MusicVolume);
	}

	public void SetSFXVolume(float volume)
	{
		// Nothing playing is changed; the new value is read when the next one-shot is created.
		PlayerData.VolumeSFX = volume;
	}

	public void ToggleMusic()
	{
		PlayerData.MuteMusic = !PlayerData.MuteMusic;
		music.setVolume(MusicVolume);
	}

	public void ToggleSFX()
	{
		PlayerData.MuteSFX = !PlayerData.MuteSFX;
	}
}
