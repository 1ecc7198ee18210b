/*
 * Launches a car upward when it drives onto the pad. OnTriggerEnter starts a single routine,
 * guarded by isTriggered, that waits triggerDelay, box-casts upward for wheel colliders and
 * applies an impulse at their average position, then plays a paddle tween. The pad can't trigger
 * again until cooldown has also passed.
 */
using DG.Tweening;
using UnityEngine;

public class JumpPad : MonoBehaviour
{
    [SerializeField] private Transform paddle;
    [SerializeField] private float cooldown = 1f;
    [SerializeField] private float upForce = 1f;
    [SerializeField] private float upMovement = 1f;
    [SerializeField] private float moveSpeed = 1f;
    [SerializeField] private float paddleResetDuration = 1f;
    [SerializeField] private float triggerDelay = 1f;
    
    /// <summary>
    /// Set for the whole routine, so a trigger is locked out for triggerDelay plus cooldown
    /// seconds.
    /// </summary>
    private bool isTriggered;
    private Vector3 paddleIdentityPosition;
    private BoxCollider trigger;
    private VehicleParent triggeredVp;

    private void Awake()
    {
        paddleIdentityPosition = paddle.transform.position;
    }

    /// <summary>
    /// triggeredVp is replaced on each car entry, even while the routine runs, so the impulse goes
    /// to the last car that entered.
    /// </summary>
    private void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Car"))
        {
            triggeredVp = collider.GetComponentInParent<VehicleParent>();
            if (triggeredVp != null && !isTriggered)
            {
                StartCoroutine(TriggerRoutine());
            }
        }
    }

    private System.Collections.IEnumerator TriggerRoutine()
    {
        isTriggered = true;
        yield return new WaitForSeconds(triggerDelay);

        // The box matches the pad's footprint from its scale and is 0.2 thick; a scale of 4 by 2
        // gives half extents of (2, 0.1, 1).
        Vector3 halfExtents = new Vector3(
            transform.localScale.x * 0.5f, 
            0.1f, 
            transform.localScale.z * 0.5f
        );

        // Casts one unit upward against the Wheels layer only, including triggers, so only wheels
        // over the pad are found.
        RaycastHit[] hitInfo = Physics.BoxCastAll(
            transform.position, 
            halfExtents, 
            Vector3.up, 
            Quaternion.identity, 
            1f, 
            1 << LayerMask.NameToLayer("Wheels"),
            QueryTriggerInteraction.Collide
        );

        if (hitInfo != null && hitInfo.Length > 0)
        {
            // Average position of the hit wheels, used as the point of the impulse.
            Vector3 forcePoint = Vector3.zero;
            foreach (var hit in hitInfo)
            {
                forcePoint += hit.collider.transform.position;
            }
            forcePoint /= hitInfo.Length;

            if (triggeredVp != null)
            {
                // Pushing at the wheels' average point rather than the centre of mass tilts the
                // car when only some wheels are over the pad.
                triggeredVp.rb.AddForceAtPosition(Vector3.up * upForce, forcePoint, ForceMode.Impulse);
            }
        }

        // Perform the jump animation (for aesthetic feedback only).
        paddle.DOMoveY(paddleIdentityPosition.y + upMovement, moveSpeed, false)
            .SetSpeedBased(true)
            .SetEase(Ease.OutElastic)
            .OnComplete(() =>
            {
                // Returns the paddle to its starting height over paddleResetDuration seconds; the
                // rise before it is speed-based, so moveSpeed is in units per second.
                paddle.DOMoveY(paddleIdentityPosition.y, paddleResetDuration).OnComplete(() =>
                {
                });
            });

        yield return new WaitForSeconds(cooldown);
        isTriggered = false;
    }
}
