/*
 * Switches between two optional objects depending on whether the current Localization platform is
 * listed in platforms. The current platform is applied on enable, and later changes arrive through
 * the OnPlatformChanged event until the component is disabled or destroyed.
 */
using UnityEngine;

public class ShowOnlyOnPlatformUI : MonoBehaviour {

    [SerializeField] private Localization.Platform[] platforms;
    [SerializeField] private GameObject activeOnPlatform;
    [SerializeField] private GameObject activeWhenNotPlatform;

    private void OnPlatformChanged(Localization.Platform newPlatform)
    {
        // An empty platforms array leaves this false, so activeWhenNotPlatform is the one shown.
        bool isPlatform = false;
        foreach (Localization.Platform platform in platforms)
        {
            if (platform == newPlatform) {
                isPlatform = true;
            }
        }

        if (activeOnPlatform != null) activeOnPlatform.SetActive(isPlatform);
        if (activeWhenNotPlatform != null) activeWhenNotPlatform.SetActive(!isPlatform);
    }

    #region Mono
    void OnEnable()
    {
        // When Localization.Exists is false on enable, nothing is subscribed and both objects keep
        // their current active states.
        if (Localization.Exists)
        {
            OnPlatformChanged(Localization.Instance.CurrentPlatform);
            Localization.Instance.OnPlatformChanged += OnPlatformChanged;
        }
    }

    void OnDisable()
    {
        if (Localization.Exists)
        {
            Localization.Instance.OnPlatformChanged -= OnPlatformChanged;
        }
    }

    void OnDestroy()
    {
        if (Localization.Exists)
        {
            Localization.Instance.OnPlatformChanged -= OnPlatformChanged;
        }
    }
    #endregion
}
