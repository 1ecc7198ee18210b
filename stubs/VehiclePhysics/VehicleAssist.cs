// Stand-in for the vehicle-physics package's VehicleAssist: holds the driving-assist settings (enabled, drift angle).
using UnityEngine;

public class VehicleAssist : MonoBehaviour
{
	public float maxDriftAngle = 90f;
}
