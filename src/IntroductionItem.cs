using System.Collections.Generic;

/// <summary>
/// One step of the first-run introduction: the text shown, and what ends the step (any of the stunts,
/// holding the car straight within a margin, or only the time it is shown).
/// </summary>
public class IntroductionItem
{
	private readonly string textKey;

	public IntroductionItem(string textKey, List<Stunt> stunts, bool checkStraighten, float straightenMargin, float showTime)
	{
		this.textKey = textKey;
		Stunts = stunts;
		CheckStraighten = checkStraighten;
		StraightenMargin = straightenMargin;
		ShowTime = showTime;
	}

	/// <summary>The localized text, read anew each time so that a language or input change shows at once.</summary>
	public string Text
	{
		get
		{
			Localization localization = Localization.Instance;
			return localization.ReplaceActionsWithButtons(localization.LocalizationModel.GetText(textKey));
		}
	}

	/// <summary>Stunts of which any one completes the step; null when the step is not about stunts.</summary>
	public List<Stunt> Stunts { get; private set; }

	public bool CheckStraighten { get; private set; }

	/// <summary>How far from upright (1 - dot of the car's up and world up) still counts as straight.</summary>
	public float StraightenMargin { get; private set; }

	/// <summary>Seconds the text stays at least.</summary>
	public float ShowTime { get; private set; }
}
