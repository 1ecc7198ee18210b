using UnityEngine;

/// <summary>
/// The state for the gameplay briefing, which is displayed at the start of a level. At the end
/// of this state the gameplay state machine will go to a countdown state, which will then transition to the drive state.
/// </summary>
public abstract class BaseBriefingState : State
{
	[SerializeField]
	protected BaseBriefingUI briefingUI;

	protected override void OnActivate()
	{
		StuntManager.ClearStuntAmountTables();

		briefingUI.SetupBriefing();
		briefingUI.SetActive(true);

		briefingUI.OnPlayClicked += OnPlayClicked;
	}

	protected override void OnDeactivate()
	{
		briefingUI.SetActive(false);

		briefingUI.OnPlayClicked -= OnPlayClicked;
	}

	protected override void OnActiveUpdate()
	{
	}

	protected abstract void OnPlay();

	private void OnPlayClicked()
	{
		OnPlay();
	}
}
