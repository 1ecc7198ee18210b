/*
 * On deactivation, stops replay recording and ends the challenge session that TimedBriefingState
 * started, then runs the base deactivation.
 */
using UnityEngine;

public class TimedGameplayStateMachine : BaseGameplayStateMachine
{
	[SerializeField]
	private Replay replay;

	protected override void OnDeactivate()
	{
		replay.StopRecording();
		Singleton<Level>.Instance.ChallengeManager.StopGameSession();
		base.OnDeactivate();
	}
}
