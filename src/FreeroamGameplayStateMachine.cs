/*
 * Declares a state machine type that adds nothing to its base class.
 */
using UnityEngine;

public class FreeroamGameplayStateMachine : BaseGameplayStateMachine
{
}
