/*
 * Bends child tentacles to trail behind a moving vehicle. VirusTentacles finds every VirusTentacle
 * child at Start and, each frame, passes each one the vehicle's absolute speed percentage and the
 * direction opposite its velocity. Each tentacle slerps its up axis from its starting orientation
 * toward that direction by 0.875 of the speed, so at full speed it leans 87.5% of the way.
 */
using UnityEngine;

public class VirusTentacle : MonoBehaviour {

    private Vector3 identityUp;

    void Start() {
        // transform.up is in world space, so the rest pose stays fixed in the world and doesn't
        // turn with the vehicle later.
        identityUp = transform.up;
    }

    public void Rotate(float speed, Vector3 velocity) {
        transform.up = Vector3.Slerp(identityUp, velocity, speed * 0.875f);
    }
}

public class VirusTentacles : MonoBehaviour {

#pragma warning disable 0649

    [SerializeField] private VehicleParent vp;
    
#pragma warning restore 0649

    private VirusTentacle[] tentacles;
    
    void Start() {
        tentacles = GetComponentsInChildren<VirusTentacle>();
    }
    
    void Update() {
        foreach(var tentacle in tentacles) {
            // The speed is taken as an absolute value, so reversing bends the tentacles too, and
            // always against the current velocity.
            tentacle.Rotate(Mathf.Abs(vp.SpeedPercentage), -vp.Velocity.normalized);
        }
    }
}
