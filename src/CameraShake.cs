/*
 * Moves the camera's local position in two ways that share one transform: a DOTween one-shot
 * shake, and a Perlin-noise jitter recomputed on each Shake(true) call. Shake(false) returns the
 * camera to the origin only while no one-shot tween is playing.
 */
using UnityEngine;
using DG.Tweening;

public class CameraShake : MonoBehaviour
{
    private Tweener shakeTween;

    [SerializeField] private float oneShotDuration = 0.5f;
    [SerializeField] private float oneShotStrength = 0.5f;
    [SerializeField] private float continuesShakeStrength = 0.1f;
    [SerializeField] private float shakeSpeed = 10f;

    public void ShakeOnce()
    {
        if (shakeTween != null)
        {
            shakeTween.Kill();
        }

        // Vibrato 10, randomness 90, no snapping, and a fade-out over the duration.
        shakeTween = transform.DOShakePosition(oneShotDuration, oneShotStrength, 10, 90, false, true);
    }

    public void Shake(bool shake)
    {
        if (shake)
        {
            // Noise in about 0..1 times strength, minus half the strength, centers the offset on
            // zero: with strength 0.1, noise 0.8 gives 0.08 - 0.05 = 0.03.
            float x = Mathf.PerlinNoise(Time.time * shakeSpeed, 0.0f) * continuesShakeStrength - continuesShakeStrength / 2;
            float y = Mathf.PerlinNoise(0.0f, Time.time * shakeSpeed) * continuesShakeStrength - continuesShakeStrength / 2;

            transform.localPosition = new Vector3(x,y,0);
        }
        else
        {
            if (shakeTween != null)
            {
                if (!shakeTween.IsPlaying())
                {
                    transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                transform.localPosition = Vector3.zero;
            }
        }
    }

    private void OnDestroy()
    {
        if (shakeTween != null)
        {
            shakeTween.Kill();
        }
    }
}
