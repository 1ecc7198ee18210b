/*
 * Awards a drift-gate stunt when a drifting car enters the trigger and no cone is hit within the
 * next 0.4 seconds. Entering while drifting makes the cones unbreakable and starts the delayed
 * report, and any cone hit before then cancels it. Once either flag is set, later entries are
 * ignored until Reset clears both flags.
 */
using System.Collections;
using Rekt.Challenges;
using UnityEngine;

public class ConeGate : ResetObject
{
	private bool hitCones;

	private bool driftedBetweenCones;

	private CheckBreakables[] cones;

	private VehicleParent hitByVehicle;

	public override void Reset()
	{
		hitCones = false;
		driftedBetweenCones = false;
	}

	public override void Save()
	{
	}

	private void Awake()
	{
		cones = GetComponentsInChildren<CheckBreakables>();
		foreach (CheckBreakables cone in cones)
		{
			cone.OnHit += OnConeHit;
		}
	}

	private void OnConeHit(CheckBreakables cone)
	{
		hitCones = true;
		StopAllCoroutines();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Car") || hitCones || driftedBetweenCones)
		{
			return;
		}
		// The vehicle is stored so that the delayed report credits the car that entered.
		hitByVehicle = other.GetComponentInParent<VehicleParent>();
		if (hitByVehicle == null)
		{
			return;
		}
		if (hitByVehicle.StuntDetect.IsDrifting)
		{
			foreach (CheckBreakables cone in cones)
			{
				cone.DisableBreakable();
			}
			driftedBetweenCones = true;
			StopAllCoroutines();
			StartCoroutine(SendDriftGateEventAfter(0.4f));
		}
	}

	private IEnumerator SendDriftGateEventAfter(float delay)
	{
		yield return new WaitForSeconds(delay);
		if (!hitCones && hitByVehicle != null)
		{
			hitByVehicle.StuntDetect.ObstacleHit("driftgate", ChallengeActionType.DriftBetweenCones, 100, true);
		}
	}
}
