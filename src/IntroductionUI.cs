using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The first-run introduction's screen: the current instruction, and the stunt the player is doing.
/// </summary>
public class IntroductionUI : GuiState
{
	[SerializeField]
	private Text introductionText;

	[SerializeField]
	private Text stuntText;

	public void ResetIntroductionText()
	{
		introductionText.transform.DOKill(true);
		introductionText.text = string.Empty;
		stuntText.text = string.Empty;
	}

	/// <summary>Shows an instruction; a new one pops to catch the eye.</summary>
	public void SetIntroductionText(string text)
	{
		if (introductionText.text == text)
		{
			return;
		}

		introductionText.text = text;
		introductionText.transform.DOKill(true);
		introductionText.transform.DOPunchScale(Vector3.one * 0.2f, 0.3f);
	}

	public void SetStuntText(string text)
	{
		stuntText.text = text ?? string.Empty;
	}
}
