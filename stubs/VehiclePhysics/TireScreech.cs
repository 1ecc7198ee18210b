// Stand-in for the vehicle-physics package's TireScreech: holds whether the car's tires screech.
using UnityEngine;

public class TireScreech : MonoBehaviour
{
	public bool EnableTireScreech = true;
}
