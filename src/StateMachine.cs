using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// A state that holds states of its own: the states on its child objects whose nearest machine it is.
/// Only one of them is active at a time. A machine can itself be a state of another machine.
/// </summary>
public class StateMachine : State
{
	private State[] states;
	private State currentState;

	public void GotoState<T>() where T : State
	{
		Transition(FindState<T>());
	}

	public void GotoState<T, TData>(TData data) where T : StateWithData<TData> where TData : StateData
	{
		T state = FindState<T>();
		state.SetData(data);
		Transition(state);
	}

	protected override void OnActivate()
	{
	}

	protected override void OnDeactivate()
	{
		DeactivateCurrentState();
	}

	protected override void OnActiveUpdate()
	{
	}

	private void Transition(State next)
	{
		DeactivateCurrentState();
		// The new state is current before it activates, so that it can move on from inside OnActivate
		currentState = next;
		next.Activate(this);
	}

	private void DeactivateCurrentState()
	{
		State previous = currentState;
		currentState = null;
		if (previous != null)
		{
			previous.Deactivate();
		}
	}

	private T FindState<T>() where T : State
	{
		if (states == null || !states.OfType<T>().Any())
		{
			states = GetComponentsInChildren<State>(true)
				.Where(state => state != this && state.transform.parent.GetComponentInParent<StateMachine>() == this)
				.ToArray();
		}
		T found = states.OfType<T>().FirstOrDefault();
		if (found == null)
		{
			throw new InvalidOperationException($"{name} has no state of type {typeof(T).Name}");
		}
		return found;
	}
}
