/*
 * Fades a visual effect's shader _Power toward a target each frame: the vehicle's slipstream value
 * when it has one, full power while stabilizing mid-jump, and zero otherwise. The effect points at
 * an assigned look-at target or, without one, against the vehicle's velocity.
 */
using UnityEngine;

public class StabilizeVisual : MonoBehaviour {
#pragma warning disable 0649
    [SerializeField] private VehicleParent vp;
    [SerializeField] private Renderer myRenderer;
#pragma warning restore 0649

    private Transform stabilizeVisualTransform;
    private Transform stabilizeLookAt;
    private float targetPower;
    private float power;
    private float fadeSpeed = 6;

    public void SetStabilizeLookAtTarget (Transform tr) {
        stabilizeLookAt = tr;
    }

    private void Awake () {
        stabilizeVisualTransform = transform;
    }

    private void Update () {
        if (vp.slipstream > 0) {
            targetPower = vp.slipstream;
        } else if (vp.CarInput.Stabilizing && vp.StuntDetect.IsJumping) {
            targetPower = 1;
        } else {
            targetPower = 0;
        }

        // Moves a fixed share of the remaining gap each frame; at 60 fps that is 10%, giving a
        // smooth fade rather than a jump.
        power = Mathf.Lerp (power, targetPower, Time.deltaTime * fadeSpeed);

        // Renderer.material gives this renderer its own material instance, so other cars sharing
        // the material are unaffected.
        myRenderer.material.SetFloat ("_Power", power);

        // Without a look-at target, the rotation follows velocity only above a speed of about 3.16
        // (squared speed 10), so a nearly still car keeps its last rotation.
        if (stabilizeVisualTransform && stabilizeLookAt) {
            stabilizeVisualTransform.transform.LookAt (stabilizeLookAt);
        } else if (vp.Velocity.sqrMagnitude > 10f)
            stabilizeVisualTransform.transform.rotation = Quaternion.LookRotation (-vp.Velocity);
    }
}
