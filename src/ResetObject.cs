using UnityEngine;

/// <summary>
/// A level object that can be put back as it was: Save keeps its current state as the one to return to,
/// Reset returns to it (the level calls these when a run is set up and when it is reset).
/// </summary>
public abstract class ResetObject : MonoBehaviour
{
	public abstract void Reset();

	public abstract void Save();
}
