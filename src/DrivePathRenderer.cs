/*
 * Draws editor gizmos for recorded drive data: a red line through recordedPositions, red spheres
 * of radius 2 at recordedRekts and green spheres of radius 4 at recordedPOIs. StartRecording adds
 * the current position of the first VehicleParent found, and caches that vehicle and its transform
 * on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrivePathRenderer : MonoBehaviour
{
	public List<Vector3> recordedPositions = new List<Vector3>();

	public List<Vector3> recordedRekts = new List<Vector3>();

	public List<Vector3> recordedPOIs = new List<Vector3>();

	private bool recording;

	private VehicleParent vehicleParent;

	private Transform vehicleTransform;

	private bool recordedRekt;

	private void StartRecording()
	{
		if (vehicleParent == null)
		{
			vehicleParent = Object.FindObjectOfType<VehicleParent>();
		}
		if (vehicleTransform == null)
		{
			vehicleTransform = vehicleParent.tr;
		}
		recordedPositions.Add(vehicleTransform.position);
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		if (recordedPositions != null && recordedPositions.Count > 0)
		{
			for (int i = 0; i < recordedPositions.Count; i++)
			{
				// Each point is joined to the next one, so a single recorded point draws no line.
				if (i + 1 < recordedPositions.Count)
				{
					Gizmos.DrawLine(recordedPositions[i], recordedPositions[i + 1]);
				}
			}
		}
		if (recordedRekts != null && recordedRekts.Count > 0)
		{
			for (int j = 0; j < recordedRekts.Count; j++)
			{
				Gizmos.DrawSphere(recordedRekts[j], 2f);
			}
		}
		Gizmos.color = Color.green;
		if (recordedPOIs != null && recordedPOIs.Count > 0)
		{
			for (int k = 0; k < recordedPOIs.Count; k++)
			{
				Gizmos.DrawSphere(recordedPOIs[k], 4f);
			}
		}
	}
}
