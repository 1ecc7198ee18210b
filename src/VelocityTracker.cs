/*
 * Estimates this transform's velocity as its displacement since the previous FixedUpdate divided
 * by fixedDeltaTime; e.g. moving 0.5 units in a 0.02 s step reads 25 units/s. The first reading
 * measures from the position captured in Awake.
 */
using UnityEngine;

public class VelocityTracker : MonoBehaviour {

    private Vector3 previousPosition;
    public Vector3 Velocity { get; private set; }

    private void Awake () {
        previousPosition = transform.position;
    }

    private void FixedUpdate () {
        Velocity = (transform.position - previousPosition) / Time.fixedDeltaTime;
        previousPosition = transform.position;
    }
}
