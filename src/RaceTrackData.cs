/*
 * Inspector-set time range and step count for a race track, with no logic.
 */
using UnityEngine;
using Rekt;

public class RaceTrackData : MonoBehaviour
{
	public float maxTime = 10f;
	public float minTime = 10f;
	public int steps = 5;
}
