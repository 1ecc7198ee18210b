/*
 * Shows the credits screen while this state is active and returns to settings on back; the handler
 * is attached only while active.
 */
using UnityEngine;

public class CreditsState : State
{
	[SerializeField]
	private CreditsUI creditsUI;

	protected override void OnActivate()
	{
		creditsUI.OnBackTapped += OnBackTapped;
		creditsUI.SetActive(true);
	}

	protected override void OnDeactivate()
	{
		creditsUI.OnBackTapped -= OnBackTapped;
		creditsUI.SetActive(false);
	}

	protected override void OnActiveUpdate()
	{
	}

	private void OnBackTapped()
	{
		stateMachine.GotoState<SettingsState>();
	}
}
