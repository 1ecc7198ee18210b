using UnityEngine;

/// <summary>
/// Per-placeholder settings of a checkpoint race track: Midair asks for the mid-air checkpoint prefabs.
/// </summary>
public class WaypointData : MonoBehaviour
{
	public bool Midair;
}
