/*
 * Turns a vehicle's physics contacts into ram events, obstacle crashes, hit sounds and particle
 * effects. Setup must run first, because every collision handler reads the stored VehicleParent
 * and the cached impact module. The canHitCar and canHitObstacle flags are cleared on each hit and
 * set back through CoroutineHelper.Delay, so the same kind of event cannot fire again until that
 * reset.
 */
using UnityEngine;

public class CarCollisionHandler : MonoBehaviour
{
    /// <summary>
    /// The ramming car passes its own PlayerID first and the rammed car's second.
    /// </summary>
    public delegate void OnPlayerHitDelegate(int hittingPlayer, int hitPlayer);
    public OnPlayerHitDelegate OnPlayerHit;

    public delegate void OnObstacleHitDelegate(int hittingPlayer);
    public OnObstacleHitDelegate OnObstacleHit;

    public delegate void OnCollisionHitDelegate(float magnitude);
    public OnCollisionHitDelegate OnCollisionHit;

    private VehicleParent parent;

    private bool canHitCar = true;
    private bool canHitObstacle = true;

    public ParticleSystem sparks;
    public ParticleSystem impact;
    /// <summary>
    /// Cached in Setup; Unity module structs write through to their particle system, so setting
    /// startSpeed here changes impact itself.
    /// </summary>
    private ParticleSystem.MainModule impactMain;

    private int sparkinterlace;

    [SerializeField] private int sparksEmitInterval = 4;

    public void Setup(VehicleParent parent)
    {
        this.parent = parent;
        impactMain = impact.main;
    }

    void OnCollisionEnter(Collision col)
    {
        // crash detection
        if (canHitCar && col.collider.gameObject.layer == LayerMask.NameToLayer("Vehicles"))
        {
            VehicleParent colparent = col.gameObject.GetComponentInParent<VehicleParent>();
            if (colparent != null)
            {
                if (col.contacts.Length > 0)
                {
                    CarCollisionHandler otherCollisionHandler = colparent.gameObject.GetComponent<CarCollisionHandler>();

                    ContactPoint contactPoint = col.contacts[0];

                    //This car
                    float thisControllerSpeed = parent.SpeedPercentage;
                    bool thisHasHitWithFront = parent.VehicleChanger.IsFrontCollider(contactPoint.thisCollider);

                    //Other car
                    float otherControllerSpeed = colparent.SpeedPercentage;
                    bool otherHasHitWithFront = colparent.VehicleChanger.IsFrontCollider(contactPoint.otherCollider);

                    // A front hit on a non-front part makes this car the rammer. Front-to-front or
                    // non-front-to-non-front goes to the faster car, and equal speeds go to
                    // neither. A non-front hit on the other car's front never makes this car the
                    // rammer.
                    bool thisHasHitCar = false;

                    if (thisHasHitWithFront && !otherHasHitWithFront)
                    {
                        thisHasHitCar = true;
                    }
                    else if (thisHasHitWithFront && otherHasHitWithFront)
                    {
                        if (thisControllerSpeed > otherControllerSpeed)
                        {
                            thisHasHitCar = true;
                        }
                    }
                    else if (!thisHasHitWithFront && !otherHasHitWithFront)
                    {
                        if (thisControllerSpeed > otherControllerSpeed)
                        {
                            thisHasHitCar = true;
                        }
                    }

                    if (thisHasHitCar)
                    {
                        Hit(colparent.PlayerID);
                        // The rammed car's push and its canHitCar lock both come from this call.
                        otherCollisionHandler.GetHit(transform.position, thisControllerSpeed);

                    }
                }
            }
        }

        float magnitude = col.relativeVelocity.magnitude;

        //is hitting side?
        if (col.contacts.Length > 0 && !parent.VehicleChanger.IsBottomCollider(col.contacts[0].thisCollider))
        {
            if (magnitude > 0.5f)
            {
                // Volume scales with impact speed: magnitude 15 gives 15/30 = 0.5, lerped to 0.55,
                // and 30 or more gives full volume.
                float sfxMag = Mathf.Clamp01(magnitude / 30);
                Singleton<Audio>.Instance.PlayCarHit(Mathf.Lerp(0.1f, 1, sfxMag));

                if (OnCollisionHit != null)
                {
                    OnCollisionHit.Invoke(magnitude);
                }

                // Only hits above 10 spawn impact particles, placed at the first contact with a
                // start speed equal to the magnitude.
                if (magnitude > 10f)
                {
                    impact.transform.position = col.contacts[0].point;
                    impactMain.startSpeed = magnitude;

                    impact.Play();
                }
            }
        }
        
        // crash detection
        if (canHitObstacle && col.contacts.Length > 0 && parent.groundedWheels == 0) {
            foreach (ContactPoint contact in col.contacts) {
                // check if object is not a wheel
                if (contact.otherCollider.gameObject.layer != GlobalControl.ignoreWheelCastLayer && contact.otherCollider.gameObject.layer != LayerMask.NameToLayer("Rail") && !IsInLayerMask(contact.otherCollider.gameObject.layer, GlobalControl.ignoreForCrashMaskStatic)) {
                    // check if the contact is upside down
                    var dot = Vector3.Dot(contact.normal, parent.upDir);
                    if (dot < 0) {
                        HitObstacle();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports this car's PlayerID and blocks further obstacle crashes until the delayed callback
    /// sets the flag back.
    /// </summary>
    public void HitObstacle()
    {
        canHitObstacle = false;

        if (OnObstacleHit != null)
        {
            OnObstacleHit.Invoke(parent.PlayerID);
        }

        CoroutineHelper.Delay(() => canHitObstacle = true, 1f);
    }

    /// <summary>
    /// Called on the rammer; reports the pair and blocks further car hits until the delayed reset.
    /// </summary>
    public void Hit(int otherCar)
    {
        canHitCar = false;

        if (OnPlayerHit != null)
        {
            OnPlayerHit.Invoke(parent.PlayerID, otherCar);
        }

        CoroutineHelper.Delay(() => canHitCar = true, 1f);
    }

    void Update()
    {
        // Aims the sparks at a point 10 units straight above, keeping them pointed world-up
        // whatever the car's rotation.
        sparks.transform.LookAt(transform.position + Vector3.up * 10);
    }

    /// <summary>
    /// Pushes this car away from the rammer's position, scaled by the rammer's speed percentage: at
    /// 0.8 the impulses are 12 along that direction and 4 upward.
    /// </summary>
    public void GetHit(Vector3 origin, float speed)
    {
        canHitCar = false;
        Vector3 dir = (transform.position - origin).normalized;
        parent.rb.AddForce(dir * (speed * 15), ForceMode.Impulse);
        parent.rb.AddForce(Vector3.up * (speed * 5), ForceMode.Impulse);

        CoroutineHelper.Delay(() => canHitCar = true, 1f);
    }

    void OnDestroy()
    {
        Destroy(sparks.gameObject);
    }

    void OnCollisionStay(Collision col)
    {
        if (sparks != null)
        {
            if (col.contacts.Length > 0)
            {
                if (!parent.VehicleChanger.IsBottomCollider(col.contacts[0].thisCollider))
                {
                    Singleton<Audio>.Instance.SetCarScrapeVolume(Mathf.Abs(parent.SpeedPercentage));
                }

                // Sparks are emitted only on every (sparksEmitInterval + 2)th stay call: with 4,
                // the counter climbs from 0 to 5, and the sixth call emits one spark per contact
                // and resets it.
                if(sparkinterlace > sparksEmitInterval)
                {
                    sparkinterlace = 0;

                    foreach (ContactPoint contact in col.contacts)
                    {
                        ParticleSystem.EmitParams emitparams = new ParticleSystem.EmitParams();
                        emitparams.position = contact.point;
                        sparks.Emit(emitparams, 1);
                    }
                }
                else
                {
                    sparkinterlace++;
                }
            }
        }
    }

    /// <summary>
    /// ORing in the layer's bit leaves the mask unchanged only if that bit is already set; layer 8
    /// tests bit value 256.
    /// </summary>
    bool IsInLayerMask(int layer, LayerMask layermask) {
        return layermask == (layermask | (1 << layer));
    }
}
