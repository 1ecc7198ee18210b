/// <summary>
/// A state that receives data from the machine before it is activated.
/// </summary>
public abstract class StateWithData<T> : State where T : StateData
{
	protected T stateData;

	public void SetData(T data)
	{
		stateData = data;
	}
}
