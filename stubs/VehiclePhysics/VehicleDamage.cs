// Stand-in for the vehicle-physics package's VehicleDamage: keeps the car parts that crashes would knock loose.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The stand-in dents and moves nothing; it only keeps the list of displaceable parts.</summary>
public class VehicleDamage : MonoBehaviour
{
	private readonly List<Transform> displaceParts = new List<Transform>();

	/// <summary>Meshes are not deformed, so there is nothing to prepare.</summary>
	public void InitializeDeformParts()
	{
	}

	public void ClearDisplaceParts()
	{
		displaceParts.Clear();
	}

	public void AddDisplacePart(Transform part)
	{
		if (part != null && !displaceParts.Contains(part))
		{
			displaceParts.Add(part);
		}
	}

	/// <summary>Parts are not moved, so their rest poses need no recording.</summary>
	public void InitializeDisplaceParts()
	{
	}
}
