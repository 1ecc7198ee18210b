/*
 * Links waypoints into a chain, each with an arrival radius and a speed fraction; editor gizmos
 * draw the radius and the line to the next point.
 */
using UnityEngine;

public class VehicleWaypoint : MonoBehaviour {
    public VehicleWaypoint nextPoint;
    public float radius = 10;

    [Tooltip("Percentage of a vehicle's max speed to drive at"), Range(0,1)]
    public float speed = 1;

	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere( transform.position, radius );

		if( nextPoint )
		{
			Gizmos.color = Color.magenta;
			Gizmos.DrawLine( transform.position, nextPoint.transform.position );
		}
	}
}
