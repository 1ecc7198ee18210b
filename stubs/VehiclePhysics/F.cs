// Stand-in for the vehicle-physics package's static helper functions (F), plus the lookups its parts share.
using UnityEngine;

public static class F
{
	/// <summary>Returns whichever argument is farthest from zero, keeping its sign.</summary>
	public static float MaxAbs(float a, float b) => Mathf.Abs(a) >= Mathf.Abs(b) ? a : b;

	/// <summary>How many of the car's wheels touch the ground.</summary>
	internal static int GroundedWheels(VehicleParent vp)
	{
		int count = 0;
		if (vp != null && vp.Wheels != null)
		{
			foreach (Wheel wheel in vp.Wheels)
			{
				if (wheel != null && wheel.grounded)
				{
					count++;
				}
			}
		}
		return count;
	}
}
