using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The countdown before a run: the seconds left, and a hint of the score to aim for.
/// </summary>
public class CountdownUI : GuiState
{
	[SerializeField]
	private Text timerText;

	[SerializeField]
	private Text targetText;

	/// <summary>Shows the count; each new count pops.</summary>
	public void SetTimer(string time)
	{
		timerText.text = time;
		timerText.transform.DOKill(true);
		timerText.transform.DOPunchScale(Vector3.one * 0.3f, 0.3f);
	}

	public void SetTarget(string target)
	{
		targetText.text = target;
	}

	public void SetTargetVisible(bool visible)
	{
		targetText.gameObject.SetActive(visible);
	}
}
