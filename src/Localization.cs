using System;
using System.Text.RegularExpressions;
using Rewired;
using UnityEngine;

/// <summary>
/// The texts of the current language, and the input platform whose buttons the texts name.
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
		SetLanguage(0);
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
		LocalizationModel = new LocalizationModel(language.localization);
		CarsModel = new LocalizationModel(language.cars);
		StuntsModel = new LocalizationModel(language.stunts);
		ChallengesModel = new ChallengesLocalizationModel(language.challenges);
	}

	/// <summary>Moves through the available languages by the given step, wrapping round.</summary>
	public void ChangeLanguage(int step)
	{
		int count = availableLanguages.Length;
		SetLanguage(((currentLanguage + step) % count + count) % count);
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
