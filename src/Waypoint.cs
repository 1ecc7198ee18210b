/*
 * Trigger marker that fades its materials in when enabled and out when hidden, and reports when an
 * object tagged Car enters it. ShowMarker registers its transform with the first vehicle's camera
 * controller. Hide removes it, disables the collider and deactivates the object once the fade
 * ends. OnDestroy kills the tweens, destroys the material copies and removes the marker.
 */
using DG.Tweening;
using System;
using UnityEngine;

class Waypoint : MonoBehaviour
{
    [SerializeField]
    Renderer[] fadeRenderers;
    [SerializeField]
    AnimationCurve flashCurve;
    [SerializeField]
    float tweenTime;
    Material[] fadeMaterials;
    float power;
    VehicleParent vp;
    CameraController cameraController;
    public event Action<Waypoint> waypointReached;

    void Start()
    {
        if (fadeRenderers != null)
        {
            fadeMaterials = new Material[fadeRenderers.Length];
            for (int i = 0; i < fadeRenderers.Length; ++i)
            {
                // Renderer.material makes a per-renderer copy, so _Power changes only affect this
                // waypoint, and OnDestroy destroys the copies.
                fadeMaterials[i] = fadeRenderers[i].material;
            }
        }
    }

    public void Hide()
    {
        if (cameraController != null)
        {
            cameraController.RemoveMarker(transform);
        }

        // The collider is disabled before the fade so the waypoint cannot report another entry
        // while it disappears.
        GetComponent<Collider>().enabled = false;
        DOTween.To(
            () => power,
            (val) => { power = val; },
            0f,
            tweenTime
        )
        .SetEase(Ease.InOutCubic)
        .SetTarget(this)
        .OnUpdate(UpdateFade)
        .OnComplete(() => gameObject.SetActive(false));
    }

    public void ShowMarker()
    {
        if (Car.Exists)
        {
            vp = Car.Instance.GetVehicleParent(0);
            if (vp != null)
            {
                cameraController = vp.CameraController;
            }
        }

        if (cameraController != null)
        {
            cameraController.AddMarker(transform, Color.white);
        }
    }

    void OnEnable()
    {
        // On the first enable, OnEnable runs before Start, so fadeMaterials is still null here and
        // the tween's updates apply the fade once Start has filled it.
        power = 0f;
        UpdateFade();

        DOTween.To(
            () => power,
            (val) => { power = val; },
            1f,
            tweenTime
        )
        .SetEase(flashCurve)
        .SetTarget(this)
        .OnUpdate(UpdateFade);
    }

    void OnDestroy()
    {
        DOTween.Kill(this);

        if (fadeMaterials != null)
        {
            foreach (var item in fadeMaterials)
            {
                Destroy(item);
            }
        }

        if (cameraController != null)
        {
            cameraController.RemoveMarker(transform);
        }
    }

    void UpdateFade()
    {
        if (fadeMaterials != null)
        {
            foreach (var item in fadeMaterials)
            {
                item.SetFloat("_Power", power);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Car")) return;

        if (waypointReached != null)
        {
            waypointReached(this);
        }
    }
}
