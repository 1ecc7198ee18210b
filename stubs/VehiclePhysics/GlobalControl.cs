// Stand-in for the vehicle-physics package's GlobalControl: world-wide settings (up direction, ground and crash layers).
using UnityEngine;

public static class GlobalControl
{
	public static Vector3 worldUpDir = Vector3.up;
	/// <summary>What counts as ground for casts: every layer but the cars', the wheels' and "Ignore Raycast".</summary>
	public static LayerMask groundMaskStatic = ~LayerMask.GetMask("Ignore Raycast", "Vehicles", "Wheels");
	/// <summary>The cars' own layer, which wheel casts (and landing crashes) ignore.</summary>
	public static int ignoreWheelCastLayer = LayerMask.NameToLayer("Vehicles");
	public static LayerMask ignoreForCrashMaskStatic = 0;
}
