/*
 * Gives each component type T one shared access point: Instance returns the cached object or
 * searches the scene when it is missing, while Exists only checks the cache and never searches.
 */
using UnityEngine;

/// <summary>
/// Generic singleton class
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

    private static T instance;

    /// <summary>
    /// If an in-scene instance does not exist, will attempt to find it.
    /// </summary>
    public static T Instance {
        get {
            if (instance == null) {
                // Find in scene instance
                instance = (T)FindObjectOfType(typeof(T));
                // When the search finds nothing, null is returned and nothing is cached, so the
                // next access searches again.
                if (instance == null) {
                    return default(T);
                }
            }
            return instance;
        }
    }

    public static bool Exists {
        get { return instance != null; }
    }
}

namespace UnityToolbag
{
    public class SortingLayerAttribute : PropertyAttribute { }

    [AddComponentMenu("UnityToolbag/SortingLayerExposed")]
    public class SortingLayerExposed : MonoBehaviour { }
}
