/*
 * Shows the control scheme screen while this state is active and returns to settings when back is
 * tapped; the handler is attached only while active.
 */
using UnityEngine;

public class ControlSchemeState : State
{
	[SerializeField]
	private ControlSchemeUI controlSchemeUI;

	protected override void OnActivate()
	{
		controlSchemeUI.OnBackTapped += OnBackTapped;
		controlSchemeUI.SetActive(true);
	}

	protected override void OnDeactivate()
	{
		controlSchemeUI.OnBackTapped -= OnBackTapped;
		controlSchemeUI.SetActive(false);
	}

	protected override void OnActiveUpdate()
	{
	}

	private void OnBackTapped()
	{
		stateMachine.GotoState<SettingsState>();
	}
}
