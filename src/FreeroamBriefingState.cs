/*
 * Starts the countdown with its target display turned off when play is chosen.
 */
using UnityEngine;

public class FreeroamBriefingState : BaseBriefingState
{
    protected override void OnPlay()
    {
        stateMachine.GotoState<BaseCountdownState, BaseCountdownState.Data>(new BaseCountdownState.Data { ShowTarget = false });
    }
}
