using UnityEngine;

/// <summary>
/// The root state machine of the game, in the first scene. It starts in <see cref="EntryState"/>, after
/// switching on the saving notice, which stays on to flash whenever the save is written.
/// </summary>
public class GameStateMachine : StateMachine
{
	[SerializeField]
	private SavingWidgetUI savingWidget;

	private void Start()
	{
		savingWidget.SetActive(true);
		Activate(null);
	}

	protected override void OnActivate()
	{
		GotoState<EntryState>();
	}
}
