using UnityEngine;

/// <summary>
/// Base of the scene-wide managers. Instance is found lazily, subclasses included, and reads null
/// when no live instance exists. DoesExist never creates one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T CachedInstance;

    public static T Instance
    {
        get
        {
            if (CachedInstance == null)
            {
                CachedInstance = FindObjectOfType<T>();
            }
            return CachedInstance;
        }
    }

    public static bool DoesExist()
    {
        return Instance != null;
    }

    /// <summary>
    /// Keeps this object across scene loads. If another instance already exists, this one is
    /// destroyed instead and false is returned.
    /// </summary>
    protected bool MakePersistent()
    {
        foreach (T Other in FindObjectsOfType<T>())
        {
            if (Other != this)
            {
                CachedInstance = Other;
                Destroy(gameObject);
                return false;
            }
        }

        CachedInstance = this as T;
        DontDestroyOnLoad(transform.root.gameObject);
        return true;
    }
}
