using UnityEngine;

/// <summary>
/// Singleton that creates its own object the first time Instance is asked for and none exists.
/// </summary>
public class AutoSingleton<T> : Singleton<T> where T : MonoBehaviour
{
    public static new T Instance
    {
        get
        {
            if (!DoesExist())
            {
                new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return Singleton<T>.Instance;
        }
    }

    /// <summary>
    /// Instance, under the name the subclasses use.
    /// </summary>
    protected static T instance
    {
        get { return Instance; }
    }
}
