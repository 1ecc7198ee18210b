/*
 * Gives a trailing car a slipstream boost from the car ahead of it. Each frame CheckSlipstream
 * sphere-casts from behind this car, opposite its velocity, for vehicles in vehicleMask. The
 * vehicle hit becomes slipStreamer, and its slipstream value is set from how close it is, how well
 * this car's heading matches its velocity, and the other car's speed. Each car's FixedUpdate turns
 * its own slipstream value into forward acceleration, so this component writes slipstream on the
 * car behind and reads it on its own car.
 */
using UnityEngine;

public class SlipstreamController : MonoBehaviour {

    [SerializeField] private LayerMask vehicleMask;

    private VehicleParent parent;
    private VehicleParent slipStreamer;
    private Vector3 startPos;

    [SerializeField] private float distance = 50f;
    [SerializeField] private float radius = 3f;

    public AnimationCurve slipstreamCurve = AnimationCurve.Linear (0, .5f, 1, 1);
    /// <summary>
    /// A one-element buffer records at most one hit, without allocating each frame.
    /// </summary>
    RaycastHit[] sphereCastHits = new RaycastHit[1];

    private void Awake () {
        parent = GetComponent<VehicleParent> ();
    }

    private void Update () {
        CheckSlipstream ();
    }

    private void FixedUpdate () {
        if (parent.slipstream > 0)
            ApplySlipstream ();
    }

    void ApplySlipstream () {
        // The boost applies only with all four wheels grounded and above 25% speed.
        // ForceMode.Acceleration ignores mass; e.g. slipstream 0.5 adds 1 unit/s² along the
        // velocity.
        if (!(parent.groundedWheels == 4 && parent.SpeedPercentage > .25f))
            return;

        var amount = parent.slipstream * 2;
        parent.rb.AddForce (parent.Velocity.normalized * amount, ForceMode.Acceleration);
    }

    void CheckSlipstream () {
        // Below 25% speed, any car being boosted loses its boost and is released.
        if (parent.SpeedPercentage < .25f) {
            if (slipStreamer != null) {
                slipStreamer.slipstream = 0;
                slipStreamer = null;
            }
            return;
        }

        // The cast starts two radii behind the car's position, against its forward direction.
        startPos = transform.position - parent.forwardDir * radius * 2;

        int numOfHits = Physics.SphereCastNonAlloc (startPos, radius, -parent.Velocity.normalized, sphereCastHits, distance, vehicleMask);
        if (numOfHits > 0) {
            VehicleParent otherCar = sphereCastHits[0].collider.GetComponentInParent<VehicleParent> ();
            // On a change of target the old one is zeroed first, so it doesn't keep a stale boost.
            if (slipStreamer != null && otherCar != slipStreamer) {
                slipStreamer.slipstream = 0;
                slipStreamer = otherCar;
            } else
                slipStreamer = otherCar;

            // The hit collider may not belong to a vehicle. The old target has already been zeroed
            // above, and slipStreamer is now null.
            if (slipStreamer == null) { return; }

            // The distance term runs from 1 at contact to 0.3 at the full 50 units; e.g. a hit at
            // 25 gives 0.65. It is then scaled by heading/velocity alignment (0 when moving
            // backwards) and by the other car's speed, e.g. × 0.8 gives 0.52.
            float amount = 1 - (sphereCastHits[0].distance / distance) * .7f;
            amount *= Mathf.Clamp01 (Vector3.Dot (parent.forwardDir, parent.Velocity.normalized));
            amount *= slipStreamer.SpeedPercentage;

            slipStreamer.slipstream = amount;
        } else if (slipStreamer != null) {
            slipStreamer.slipstream = 0;
            slipStreamer = null;
        }
    }
}
