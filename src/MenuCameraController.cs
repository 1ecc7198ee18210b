/*
 * Moves the menu camera to a target transform, either snapping or tweening there over half a
 * second, then holds it on that target every physics step. isTweeningInMenu keeps FixedUpdate from
 * overwriting the pose while the tweens run.
 */
using DG.Tweening;
using UnityEngine;

public class MenuCameraController : MonoBehaviour
{
    public Camera Camera { get; private set; }

    /// <summary>
    /// True if the menu camera is not actively following its target.
    /// </summary>
    private bool isTweeningInMenu;

    private Transform menuLocation;

    /// <summary>
    /// Camera is assigned in Awake, so calling this earlier dereferences null.
    /// </summary>
    public void SetCameraEnabled(bool enabled)
    {
        Camera.enabled = enabled;
    }

    public void MoveMenuCameraToPosition(Transform target, bool instant)
    {
        if (instant)
        {
            // Killing running tweens stops an earlier move from pulling the camera off the new
            // target; FixedUpdate then snaps to it.
            transform.DOKill();
            isTweeningInMenu = false;
            menuLocation = target;
            return;
        }

        isTweeningInMenu = true;

        transform.DOMove(target.transform.position, 0.5f).SetEase(Ease.OutQuart);
        // Only the rotation tween's completion hands over the target; both tweens last 0.5
        // seconds.
        transform.DORotate(target.transform.rotation.eulerAngles, 0.5f).SetEase(Ease.OutQuart).OnComplete(() =>
        {
            menuLocation = target;
            isTweeningInMenu = false;
        });
    }

    private void Awake()
    {
        Camera = GetComponent<Camera>();
        Singleton<Visual>.Instance.ApplyPixelizationEffect(Camera);
        Singleton<Visual>.Instance.ApplyPostProcessingProfile(Camera);
        Singleton<Visual>.Instance.OnPostProcessingProfileChanged += OnPostProcessingProfileChanged;
    }

    private void OnDestroy()
    {
        // Unsubscribes only while the Visual singleton still reports that it exists.
        if(Singleton<Visual>.Exists)
        {
            Singleton<Visual>.Instance.OnPostProcessingProfileChanged -= OnPostProcessingProfileChanged;
        }
    }

    private void OnPostProcessingProfileChanged()
    {
        Singleton<Visual>.Instance.ApplyPostProcessingProfile(Camera);
    }

    private void FixedUpdate()
    {
        if (isTweeningInMenu)
        {
            return;
        }

        if (menuLocation != null)
        {
            transform.position = menuLocation.transform.position;
            transform.rotation = menuLocation.transform.rotation;
        }
    }
}
