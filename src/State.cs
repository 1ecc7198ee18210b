using UnityEngine;

/// <summary>
/// A state of a <see cref="StateMachine"/>. The owning machine activates and deactivates it;
/// while active it is updated every frame and counts the time since its activation.
/// </summary>
public abstract class State : MonoBehaviour
{
	protected StateMachine stateMachine;
	protected float timeInState;

	public bool IsActive { get; private set; }

	public void Activate(StateMachine owner)
	{
		stateMachine = owner;
		timeInState = 0f;
		IsActive = true;
		OnActivate();
	}

	public void Deactivate()
	{
		IsActive = false;
		OnDeactivate();
	}

	protected abstract void OnActivate();

	protected abstract void OnDeactivate();

	protected abstract void OnActiveUpdate();

	protected virtual void Update()
	{
		if (IsActive)
		{
			timeInState += Time.deltaTime;
			OnActiveUpdate();
		}
	}
}
