/*
 * Spins a radial loader by filling the child Image named r_Loader from empty to full once per
 * second, then starting over.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoader : MonoBehaviour
{
    private Image loaderImage;
    private float loaderSpeed = 1.0f;

    public void Awake()
    {
        loaderImage = GameObjectHelper.FindChildComponentByName<Image>(gameObject, "r_Loader");
    }

    private void Update()
    {
        loaderImage.fillAmount += Time.deltaTime * loaderSpeed;
        if (loaderImage.fillAmount >= 1.0f)
        {
            // Resetting to zero rather than subtracting one drops any overshoot past full.
            loaderImage.fillAmount = 0.0f;
        }
    }
}
