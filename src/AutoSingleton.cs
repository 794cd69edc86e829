using UnityEngine;

/// <summary>
/// Singleton that creates its own object the first time its instance is asked for and none exists.
/// </summary>
public class AutoSingleton<T> : Singleton<T> where T : MonoBehaviour
{
    protected static T instance
    {
        get
        {
            if (!DoesExist())
            {
                new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return Instance;
        }
    }
}
