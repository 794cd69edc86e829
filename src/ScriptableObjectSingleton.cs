using UnityEngine;

/// <summary>
/// Base of the shared settings assets. The one asset of a type lives in a Resources folder under the
/// type's name and is loaded the first time it is asked for.
/// </summary>
public class ScriptableObjectSingleton<T> : ScriptableObject where T : ScriptableObject
{
    private static T CachedInstance;

    protected static T instance
    {
        get
        {
            if (CachedInstance == null)
            {
                CachedInstance = Resources.Load<T>(typeof(T).Name);
            }
            return CachedInstance;
        }
    }
}
