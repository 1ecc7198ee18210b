// Stand-in for the vehicle-physics package's TireMarkCreate: holds whether a wheel leaves tire marks and from what slip.
using UnityEngine;

public class TireMarkCreate : MonoBehaviour
{
	public bool CreateTireMarks = true;
	/// <summary>Wheel slip (m/s) from which marks are left.</summary>
	public float slipThreshold = 0.2f;
}
