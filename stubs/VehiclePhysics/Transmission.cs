// Stand-in for the vehicle-physics package's Transmission: holds whether gears shift by themselves.
using UnityEngine;

public class Transmission : MonoBehaviour
{
	public bool automatic = true;
}
