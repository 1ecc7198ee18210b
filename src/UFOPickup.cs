/*
 * A UFO that sinks to a given height, circles its start point, pulses its beam, and after a set
 * lifetime rises back and destroys itself. The first car to touch it wins a car and triggers a
 * sound. Awake records the start position, which serves both as the circle centre and as the
 * height it returns to.
 */
using DG.Tweening;
using UnityEngine;

public class UFOPickup : MonoBehaviour
{
	[SerializeField]
	Renderer beam;
    float lifeTimer;
    bool isHit;

    float beamStrength;
    float beamFlashSpeed = 2;
    float landDuration = 20;
    private Renderer[] myRenderer;
    private Transform myTransform;
    private bool isLeaving;
    private Vector3 originalPosition;
    private float moveOffset = 1;
    private float moveSpeed = 1;
    private float lifespan = 35;
    private bool hasLanded;
	// Use this for initialization
	void Awake ()
	{
	    if (myRenderer == null)
	        myRenderer = GetComponentsInChildren<Renderer>();
	    if (myTransform == null) myTransform = transform;
        // Setting this on sharedMaterial changes every renderer that uses the same material.
        beam.sharedMaterial.SetFloat("_Softness", 0);

        originalPosition = transform.position;
    }

    public void Land(float heightY)
    {
        // The descent takes 20 s; hasLanded is set only when the tween completes, so the lifetime
        // timer and beam pulse start after arrival.
        myTransform.DOMoveY(heightY, landDuration).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            hasLanded = true;
        });
    }

    public void RemoveUFO()
    {
        myTransform.DOKill();

        Destroy(gameObject);
    }

    void Update()
    {
        if (hasLanded && !isLeaving) 
        {
            lifeTimer += Time.deltaTime;
            // After 35 s landed it rises back over 20 s and then calls RemoveUFO; isLeaving keeps
            // this from starting twice.
            if (lifeTimer > lifespan)
            {
                isLeaving = true;
                myTransform.DOMoveY(originalPosition.y, landDuration).SetEase(Ease.InCirc).OnComplete(RemoveUFO);
            }
            // PingPong(lifeTimer * 2, 1) rises from 0 to 1 in 0.5 s and falls back in 0.5 s,
            // giving one beam pulse per second.
            beamStrength = EasingFunction.EaseInOutQuad(0, 1, Mathf.PingPong(lifeTimer * beamFlashSpeed, 1));
            beam.sharedMaterial.SetFloat("_Softness", Mathf.Lerp(0.001f, 0.2f, beamStrength));
        }
        else
        {
            // Before landing and while leaving, strength decays toward 0 and is written directly
            // as the softness.
            beamStrength = Mathf.Lerp(beamStrength, 0, Time.deltaTime);
            beam.sharedMaterial.SetFloat("_Softness", beamStrength);
        }

        // The horizontal position traces a circle of radius moveSpeed around the start point,
        // while the y value is left to the tweens.
        Vector3 p = originalPosition;
        p.y = transform.position.y;
        p.x += Mathf.Sin(Time.time * moveOffset) * moveSpeed;
        p.z += Mathf.Cos(Time.time * moveOffset) * moveSpeed;
        transform.position = p;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Car"))
            return;

        // isHit ensures the car is awarded only once, even though the dissolve animation does not
        // destroy the object.
        if (isHit) return;
            
        isHit = true;
        Dissolve();

        Car.Instance.WinCarById("adamski");
        Audio.Instance.PlayFMOD("World/WinCarDuringGame");
    }

	void Dissolve()
	{
	    // Dissolve out
	    if (myTransform != null)
	    {
	        myTransform.DOMove(myTransform.position + new Vector3(0, 3), 0.3f);
	        // It spins 1801 degrees about world Y in 0.2 s and scales X to zero in 0.3 s, then
	        // hides the renderers.
	        myTransform.DORotate(new Vector3(0, 360 * 5 + 1), 0.2f, RotateMode.WorldAxisAdd);
	        myTransform.DOScale(new Vector3(0, myTransform.localScale.y), 0.3f).OnComplete(() =>
	        {
	            SetRenderer(false);
	        });
	    }
	}

	void SetRenderer(bool enabled)
	{
	    if (myRenderer == null)
	        return;
	    foreach (var r in myRenderer)
	    {
	        r.enabled = enabled;
	    }
	}
}
