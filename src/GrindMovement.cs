/*
 * Locks a vehicle onto a rail and drives it along the rail until it falls off. A rail-layer
 * collision that meets the angle check calls StartGrind, which makes the rigidbody kinematic,
 * turns off collisions with that rail and works out the speed along the rail and the trick type.
 * HandleGrind then moves the vehicle by a fraction of the rail length on each call and sways it
 * around the rail axis with a small spring-like balance model. When the lean grows too large, the
 * rail ends or the vehicle is wrecked, StopGrind gives the body back to physics and turns rail
 * collisions on again after a delay.
 */
using System.Collections;
using Rekt.Challenges;
using UnityEngine;

public class GrindMovement : MonoBehaviour
{
    private enum GrindDirection
    {
        Down,
        DownHorizontal,
        Horizontal,
        UpHorizontal,
        Up
    }

    private enum GrindRotation
    {
        Forward,
        ForwardRight,
        Right,
        BackRight,
        Back,
        BackLeft,
        Left,
        ForwardLeft
    }

    private enum GrindSide
    {
        Board,
        Dark,
        Primo
    }
    
    /// <summary>
    /// True from StartGrind until StopGrind; while set, OnCollisionEnter ignores every contact.
    /// </summary>
    public bool Grinding;
    public ChallengeActionType GrindType;
    
    [SerializeField] private Rigidbody rb;
    [SerializeField] private Transform grindPoint;
    [SerializeField] private VehicleParent parent;
    [SerializeField] private ParticleSystem sparks;
    
    /// <summary>
    /// The fraction of the rail length added to currentPercentageOnRail on each HandleGrind call;
    /// its sign sets the direction of travel.
    /// </summary>
    private float grindVelocity;
    private float currentPercentageOnRail;
    /// <summary>
    /// The vehicle's position relative to its point on the rail, captured at the start and kept for
    /// the whole grind.
    /// </summary>
    private Vector3 offsetToRail;
    private Rail currentRail;
    /// <summary>
    /// The balance sway in degrees around the rail axis; lastAngle keeps the value from the
    /// previous step so only the change is applied to the rotation.
    /// </summary>
    private float balanceAngle;
    private float grindDuration;
    private float lastAngle;
    private bool grindDir;
    private float balanceVelocity;
    private int railLayer;
    /// <summary>
    /// Handle of the pending collision re-enable, so a new grind can cancel it and restore the old
    /// rail's collisions first.
    /// </summary>
    private Coroutine enableColliderRoutine;
    private float maxPullAtDuration = 10;
    private float startPull = 1;
    private float endPull = 2;
    private float balanceStrength = 1;
    /// <summary>
    /// Lean limit in degrees: contacts above it don't start a grind, and reaching it during a grind
    /// ends the grind.
    /// </summary>
    private float maxAngle = 55;

    private void Awake()
    {
        railLayer = LayerMask.NameToLayer("Rail");
    }

    /// <summary>
    /// Only a contact on the rail layer, made while not grinding and not wrecked, with a Rail
    /// component on the object or one of its parents, can start a grind.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (Grinding)
        {
            return;
        }

        if (collision.gameObject.layer == railLayer)
        {
            if (parent.IsRekt)
            {
                return;
            }
            
            var rail = collision.gameObject.GetComponentInParent<Rail>();
            if (rail != null)
            {
                grindPoint.position = collision.contacts[0].point;
                grindPoint.rotation = collision.transform.rotation;
                var pointOnRail = rail.PointOnRail(rail.Percentage(grindPoint.position));
                var offset = transform.position - pointOnRail;
            
                // Removes the part of the offset that runs along the rail, leaving the lean around
                // the rail; an angle of 0 means the vehicle sits straight above it.
                var projectOnPlane = Vector3.ProjectOnPlane(offset, rail.Direction());
                var angle = Vector3.Angle(Vector3.up, projectOnPlane);
                if (angle < maxAngle)
                {
                    StartGrind(rail);
                }
            }
        }
    }

    /// <summary>
    /// Callable directly as well as from collisions. Any re-enable still pending from an earlier
    /// grind is cancelled, and that rail's collisions are restored at once before the new rail is
    /// ignored.
    /// </summary>
    public void StartGrind(Rail rail)
    {
        if (enableColliderRoutine != null)
        {
            StopCoroutine(enableColliderRoutine);
            IgnoreCollisionWithRail(false, currentRail);
        }
        
        // The body is kinematic so the MovePosition and MoveRotation calls in HandleGrind aren't
        // fought by gravity or contacts; the velocities are cleared because they are replaced by
        // grindVelocity.
        rb.isKinematic = true;
        rb.angularVelocity = Vector3.zero;
        rb.velocity = Vector3.zero;
        IgnoreCollisionWithRail(true, rail);
        
        Grinding = true;
        currentRail = rail;
        var projectedVelocity = Vector3.Project(parent.VelocityForGrindMovement, rail.Direction());
        var speed = projectedVelocity.magnitude;
        // Dividing the speed along the rail by the rail's length turns it into a fraction of the
        // rail; for example, a speed of 0.5 on a rail 50 long gives 0.01.
        grindVelocity = speed / currentRail.Distance();
        sparks.transform.localPosition = grindPoint.localPosition;
        sparks.Play();
        
        // Percentage is measured from the rail's first point, while Direction points from the last
        // point toward the first.
        currentPercentageOnRail = rail.Percentage(grindPoint.position);
        offsetToRail = rb.transform.position - currentRail.PointOnRail(currentPercentageOnRail);

        // Moving along Direction means moving toward the first point, where the percentage falls,
        // so that case negates grindVelocity. The sparks are placed 2 units further along the way
        // of travel in either case.
        grindDir = Vector3.Dot(projectedVelocity, rail.Direction()) >= 0;
        if (grindDir)
        {
            grindVelocity *= -1;
            sparks.transform.position += rail.Direction() * 2;
        }
        else
        {
            sparks.transform.position -= rail.Direction() * 2;
        }

        grindDuration = 0;
        // The trick type is worked out once, from the pose at entry, and isn't updated during the
        // grind.
        UpdateGrindType(projectedVelocity);
        
        // Each grind that starts raises the stunt multiplier by one.
        parent.StuntDetect.IncreaseMultiplier(1);
    }
    
    /// <summary>
    /// Does nothing unless grinding. Each call counts as one fixed time step, because grindDuration
    /// and the balance integration both use Time.fixedDeltaTime.
    /// </summary>
    public void HandleGrind()
    {
        if (!Grinding) {
			return;
		}
		
		grindDuration += Time.fixedDeltaTime;

        currentPercentageOnRail += grindVelocity;

        var pointOnRail = currentRail.PointOnRail(currentPercentageOnRail);
        var newPos = pointOnRail + offsetToRail;

        // This is always -offsetToRail; rotating it by balanceAngle around the rail and
        // subtracting it from pointOnRail places the vehicle at its original offset, swung by the
        // current sway.
        var offset = pointOnRail - newPos;
        var direction = currentRail.Direction();
        // Only the change in balanceAngle since the last step is applied on top of rb.rotation, so
        // the sway builds up in the body's rotation rather than being reapplied in full.
        var inverseAngle = balanceAngle - lastAngle;
        lastAngle = balanceAngle;

        var localRail = transform.InverseTransformDirection(direction);
        var rotation = rb.rotation * Quaternion.Euler(localRail * inverseAngle);

        var pointOffset = transform.position - pointOnRail;
        var projectOnPlane = Vector3.ProjectOnPlane(pointOffset, direction);
        // This is the vehicle's current lean around the rail; angularDiff reaches 1 when it
        // reaches maxAngle.
        var angle = Vector3.Angle(Vector3.up, projectOnPlane);
        var angularDiff = angle / maxAngle;
        
        var right = currentRail.transform.TransformDirection(Vector3.right);
        // The sign of the offset along the rail's local right axis tells which side the vehicle
        // leans to, and it sets the sign of the pull.
        var dot = Vector3.Dot(right, pointOffset);

        // The pull rises linearly from startPull to endPull over maxPullAtDuration seconds; after
        // 5 seconds it is 1.5, so balancing gets harder the longer the grind lasts.
        var normDuration = Mathf.Clamp01(grindDuration / maxPullAtDuration);
        var pull = Mathf.Lerp(startPull, endPull, normDuration);
        
        // PingPong maps the lean onto 0..1; a lean of 30 degrees with a pull of 1.5 gives 0.333 ×
        // 1.5 = 0.5.
        var targetAngle = Mathf.PingPong(angle / 90, 1) * pull;
        if (dot > 0)
        {
            targetAngle *= -1;
        }
        
        // Steering pushes against the pull. It is flipped when travelling toward the rail's last
        // point, so the same stick direction leans the same way on screen.
        var velocityAngle = parent.steerInput * balanceStrength;
        if (!grindDir)
        {
            velocityAngle *= -1;
        }
        
        // balanceVelocity builds up and isn't damped, so any lasting gap between the pull and the
        // steering keeps speeding up the sway.
        balanceVelocity += (targetAngle - velocityAngle) * Time.fixedDeltaTime;
        balanceAngle += balanceVelocity;

        var rotatedOffset = Quaternion.AngleAxis(balanceAngle, direction) * offset;
        var movePos = pointOnRail - rotatedOffset;

        rb.MovePosition(movePos);
        rb.MoveRotation(rotation);

		Singleton<Audio>.Instance.SetCarScrapeVolume(Mathf.Abs(parent.SpeedPercentage));

        // Leaning past maxAngle throws the vehicle off with an impulse of twice its offset from
        // the rail; getting within 1% of either rail end, or being wrecked, just releases it.
        if (Mathf.Abs(angularDiff) >= 1)
        {
            StopGrind((transform.position - pointOnRail) * 2);
        }
        else if (currentPercentageOnRail <= 0.01f || currentPercentageOnRail >= 0.99f)
        {
            StopGrind(Vector3.zero);
        }
        else if (parent.IsRekt)
        {
            StopGrind(Vector3.zero);
        }
    }

    /// <summary>
    /// Sets isKinematic to false before AddForce so the impulse affects the body. EndGrind resets
    /// the rail's end tracking for the next grind.
    /// </summary>
    private void StopGrind(Vector3 addedVelocity)
    {
        Grinding = false;
        currentRail.EndGrind();
        enableColliderRoutine = StartCoroutine(EnableCollisionWithRailRoutine(currentRail));
        rb.isKinematic = false;
        sparks.Stop();
        rb.AddForce(addedVelocity, ForceMode.Impulse);
    }

    /// <summary>
    /// Collisions with the rail stay off for 0.75 seconds after release, so contact while leaving
    /// the rail doesn't start a new grind at once.
    /// </summary>
    private IEnumerator EnableCollisionWithRailRoutine(Rail rail)
    {
        yield return new WaitForSeconds(0.75f);
        IgnoreCollisionWithRail(false, rail);
    }

    /// <summary>
    /// Toggles ignoring between each collider the vehicle reports and the rail's single collider.
    /// </summary>
    private void IgnoreCollisionWithRail(bool ignore, Rail rail)
    {
        var colliders = parent.VehicleChanger.AllColliders;
        foreach (var c in colliders)
        {
            Physics.IgnoreCollision(c, rail.myCollider, ignore);
        }
    }
    
    /// <summary>
    /// Sorts the entry pose into a side, a yaw and a pitch relative to a frame built from the
    /// direction of travel, then maps that combination to a trick.
    /// </summary>
    private void UpdateGrindType(Vector3 projectedVelocity)
    {
        var forwardMovement = projectedVelocity.normalized;
        // Builds a frame from the motion: the horizontal perpendicular of the travel direction,
        // and the up that is square to both the travel direction and that perpendicular.
        var perpendicularToMovement = Vector3.Cross(Vector3.up, forwardMovement).normalized;
        var up = Vector3.Cross(forwardMovement, perpendicularToMovement).normalized;
		
        var forward = parent.tr.forward.normalized;
        var currentUp = parent.tr.up.normalized;

        // A dot of 0.2 or more is Board, below -0.2 is Dark, and anything in between, with the
        // vehicle on its side, is Primo.
        var dotBoard = Vector3.Dot(currentUp, up);
        var grindSide = GrindSide.Board;
        if (dotBoard < -0.2f)
        {
            grindSide = GrindSide.Dark;
        }
        else if (dotBoard < 0.2f)
        {
            grindSide = GrindSide.Primo;
        }

        var perpendicularToForward = Vector3.Cross(forward, up);
        // The vehicle's forward, flattened onto the plane square to the frame's up, so that pitch
        // doesn't affect the yaw test.
        var perpendicularUp = Vector3.Cross(up, perpendicularToForward).normalized;
        
        var dotForward = Vector3.Dot(perpendicularUp, forwardMovement);
        // The sign of this triple product tells whether the facing is turned right or left of the
        // travel direction; dotForward sets how far it is turned.
        var crossForward = Vector3.Dot(Vector3.Cross(perpendicularUp, forwardMovement), up);

        // A dotForward of 0.75 or more keeps Forward; the 0.25 and 0.75 thresholds split each side
        // into forward-diagonal, square and back-diagonal.
        var grindRotation = GrindRotation.Forward;
        if (dotForward < -0.75f)
        {
            grindRotation = GrindRotation.Back;
        }
        else if (crossForward > 0)
        {
            if (dotForward < -0.25f)
            {
                grindRotation = GrindRotation.BackRight;
            }
            else if (dotForward < 0.25f)
            {
                grindRotation = GrindRotation.Right;
            }
            else if (dotForward < 0.75f)
            {
                grindRotation = GrindRotation.ForwardRight;
            }
        }
        else
        {
            if (dotForward < -0.25f)
            {
                grindRotation = GrindRotation.BackLeft;
            }
            else if (dotForward < 0.25f)
            {
                grindRotation = GrindRotation.Left;
            }
            else if (dotForward < 0.75f)
            {
                grindRotation = GrindRotation.ForwardLeft;
            }
        }
        
        var grindDirection = GrindDirection.Up;
        var front = Vector3.Project(forward, up);
        var parallel = Vector3.Project(forward, forwardMovement);
        var combined = parallel + front;
        // Since forwardMovement is square to up, only the front term counts, so this equals the
        // vehicle forward's component along up; a nose pitched 30 degrees down gives -0.5, which
        // is DownHorizontal.
        var dotCombined = Vector3.Dot(combined, up);
        
        if (dotCombined < -0.9f)
        {
            grindDirection = GrindDirection.Down;
        }
        else if (dotCombined < -0.4f)
        {
            grindDirection = GrindDirection.DownHorizontal;
        }
        else if (dotCombined < 0.4f)
        {
            grindDirection = GrindDirection.Horizontal;
        }
        else if (dotCombined < 0.9f)
        {
            grindDirection = GrindDirection.UpHorizontal;
        }

        GrindType = GetChallengeActionType(grindSide, grindRotation, grindDirection);
    }

    /// <summary>
    /// Pure mapping with no state. A full Up or Down pitch decides first, whatever the side.
    /// </summary>
    private ChallengeActionType GetChallengeActionType(
        GrindSide grindSide, GrindRotation grindRotation, GrindDirection grindDirection)
    {
        if (grindDirection == GrindDirection.Up)
        {
            return ChallengeActionType.DoTailBluntSlide;
        }
        
        if (grindDirection == GrindDirection.Down)
        {
            return ChallengeActionType.DoNoseBluntSlide;
        }
        
        // On its side, the diagonal pitches still count as blunt slides; only a Horizontal pitch
        // gives a primo slide.
        if (grindSide == GrindSide.Primo)
        {
            if (grindDirection == GrindDirection.UpHorizontal)
            {
                return ChallengeActionType.DoTailBluntSlide;
            }

            if (grindDirection == GrindDirection.DownHorizontal)
            {
                return ChallengeActionType.DoNoseBluntSlide;
            }

            return ChallengeActionType.DoPrimoSlide;
        }

        // Dark gives the same trick for every pitch and yaw.
        if (grindSide == GrindSide.Dark)
        {
            return ChallengeActionType.DoDarkSlide;
        }
        
        // On the board, each left and right pair of yaws maps to the same trick, so only how far
        // the vehicle is turned matters, not which way.
        if (grindSide == GrindSide.Board)
        {
            if (grindDirection == GrindDirection.Horizontal)
            {
                if (grindRotation == GrindRotation.Forward)
                {
                    return ChallengeActionType.Do5050Grind;
                }

                if (grindRotation == GrindRotation.ForwardRight)
                {
                    return ChallengeActionType.DoSmithGrind;
                }

                if (grindRotation == GrindRotation.Right)
                {
                    return ChallengeActionType.DoBoardSlide;
                }

                if (grindRotation == GrindRotation.BackRight)
                {
                    return ChallengeActionType.DoSwitchSmithGrind;
                }

                if (grindRotation == GrindRotation.Back)
                {
                    return ChallengeActionType.DoSwitch5050Grind;
                }

                if (grindRotation == GrindRotation.BackLeft)
                {
                    return ChallengeActionType.DoSwitchSmithGrind;
                }

                if (grindRotation == GrindRotation.Left)
                {
                    return ChallengeActionType.DoBoardSlide;
                }

                if (grindRotation == GrindRotation.ForwardLeft)
                {
                    return ChallengeActionType.DoSmithGrind;
                }
            }

            if (grindDirection == GrindDirection.DownHorizontal)
            {
                if (grindRotation == GrindRotation.Forward)
                {
                    return ChallengeActionType.DoNoseGrind;
                }

                if (grindRotation == GrindRotation.ForwardRight)
                {
                    return ChallengeActionType.DoCrookedGrind;
                }

                if (grindRotation == GrindRotation.Right)
                {
                    return ChallengeActionType.DoBoardSlide;
                }

                if (grindRotation == GrindRotation.BackRight)
                {
                    return ChallengeActionType.DoSwitchSaladGrind;
                }

                if (grindRotation == GrindRotation.Back)
                {
                    return ChallengeActionType.DoSwitch50Grind;
                }

                if (grindRotation == GrindRotation.BackLeft)
                {
                    return ChallengeActionType.DoSwitchSaladGrind;
                }

                if (grindRotation == GrindRotation.Left)
                {
                    return ChallengeActionType.DoBoardSlide;
                }

                if (grindRotation == GrindRotation.ForwardLeft)
                {
                    return ChallengeActionType.DoCrookedGrind;
                }
            }

            if (grindDirection == GrindDirection.UpHorizontal)
            {
                if (grindRotation == GrindRotation.Forward)
                {
                    return ChallengeActionType.Do50Grind;
                }

                if (grindRotation == GrindRotation.ForwardRight)
                {
                    return ChallengeActionType.DoSaladGrind;
                }

                if (grindRotation == GrindRotation.Right)
                {
                    return ChallengeActionType.DoBoardSlide;
                }

                if (grindRotation == GrindRotation.BackRight)
                {
                    return ChallengeActionType.DoSwitchCrookedGrind;
                }

                if (grindRotation == GrindRotation.Back)
                {
                    return ChallengeActionType.DoSwitchNoseGrind;
                }

                if (grindRotation == GrindRotation.BackLeft)
                {
                    return ChallengeActionType.DoSwitchCrookedGrind;
                }

                if (grindRotation == GrindRotation.Left)
                {
                    return ChallengeActionType.DoBoardSlide;
                }

                if (grindRotation == GrindRotation.ForwardLeft)
                {
                    return ChallengeActionType.DoSaladGrind;
                }
            }
        }

        // Returned when no earlier branch matched.
        return ChallengeActionType.DoGrind;
    }
}
