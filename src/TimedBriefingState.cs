/*
 * Starts the level's challenge session before the base briefing activation, and on play goes to a
 * countdown that shows the target.
 */
using UnityEngine;

public class TimedBriefingState : BaseBriefingState
{
	protected override void OnActivate()
	{
		Singleton<Level>.Instance.ChallengeManager.StartGameSession();
		base.OnActivate();
	}

	protected override void OnPlay()
	{
		stateMachine.GotoState<BaseCountdownState, BaseCountdownState.Data>(new BaseCountdownState.Data
		{
			ShowTarget = true
		});
	}
}
