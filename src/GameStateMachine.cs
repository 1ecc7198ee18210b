/// <summary>
/// The root state machine of the game, in the first scene. It starts in <see cref="EntryState"/>.
/// </summary>
public class GameStateMachine : StateMachine
{
	private void Start()
	{
		Activate(null);
	}

	protected override void OnActivate()
	{
		GotoState<EntryState>();
	}
}
