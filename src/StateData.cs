/// <summary>
/// The data handed to a <see cref="StateWithData{T}"/> when a machine goes to it.
/// </summary>
public class StateData
{
}
