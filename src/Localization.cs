using System;
using System.Linq;
using System.Text.RegularExpressions;
using Rewired;
using UnityEngine;

/// <summary>
/// The texts of the current language, and the input platform whose buttons the texts name. A language
/// lacking a text has the first language's; the language the player picks is kept.
/// </summary>
public class Localization : Singleton<Localization>
{
	/// <summary>The kind of input the player uses, which decides the button names shown in texts.</summary>
	public enum Platform
	{
		Keyboard,
		Gamepad,
		Touch
	}

	[SerializeField]
	private LanguageData[] availableLanguages;

	private int currentLanguage;
	private Platform currentPlatform;

	public event Action<Platform> OnPlatformChanged;

	public LanguageData[] AvailableLanguages => availableLanguages;
	public string LanguageName => availableLanguages[currentLanguage].name;
	public Platform CurrentPlatform => currentPlatform;
	public LocalizationModel LocalizationModel { get; private set; }
	public LocalizationModel CarsModel { get; private set; }
	public LocalizationModel StuntsModel { get; private set; }
	public ChallengesLocalizationModel ChallengesModel { get; private set; }

	private void Awake()
	{
		currentPlatform = PlatformDependent.AllowOnScreenTouchControls ? Platform.Touch
			: PlatformDependent.NintendoSwitch ? Platform.Gamepad
			: Platform.Keyboard;
		SetLanguage(Mathf.Max(0, Array.FindIndex(availableLanguages, language => language.name == PlayerData.Language)));
	}

	private void OnEnable()
	{
		DetectInput.OnInputDetected += OnInputDetected;
	}

	private void OnDisable()
	{
		DetectInput.OnInputDetected -= OnInputDetected;
	}

	public void SetLanguage(int index)
	{
		currentLanguage = index;
		LanguageData language = availableLanguages[index];
		LanguageData first = availableLanguages[0];
		LocalizationModel = new LocalizationModel(first.localization.Concat(language.localization));
		CarsModel = new LocalizationModel(first.cars.Concat(language.cars));
		StuntsModel = new LocalizationModel(first.stunts.Concat(language.stunts));
		ChallengesModel = new ChallengesLocalizationModel(first.challenges.Concat(language.challenges));
		// The texts shown are read again, as for a change of platform.
		if (OnPlatformChanged != null)
		{
			OnPlatformChanged(currentPlatform);
		}
	}

	/// <summary>Moves through the available languages by the given step, wrapping round.</summary>
	public void ChangeLanguage(int step)
	{
		int count = availableLanguages.Length;
		SetLanguage(((currentLanguage + step) % count + count) % count);
		PlayerData.Language = LanguageName;
	}

	/// <summary>Replaces each [action] in the text with the name of its button on the current platform.</summary>
	public string ReplaceActionsWithButtons(string text)
	{
		return Regex.Replace(text, @"\[([a-z-]+)\]", match =>
		{
			string key = "button-" + currentPlatform.ToString().ToLower() + "-" + match.Groups[1].Value;
			return LocalizationModel.HasText(key) ? LocalizationModel.GetText(key) : match.Value;
		});
	}

	private void OnInputDetected(ControllerType controller)
	{
		Platform platform = controller == ControllerType.Joystick ? Platform.Gamepad : Platform.Keyboard;
		if (platform != currentPlatform)
		{
			currentPlatform = platform;
			if (OnPlatformChanged != null)
			{
				OnPlatformChanged(platform);
			}
		}
	}
}
