using UnityEngine;

/// <summary>
/// Lookups up a transform's chain of parents.
/// </summary>
public static class HierarchyExtensions
{
    /// <summary>
    /// The first T on the way up from InTransform (itself included when InIncludeSelf), stopping
    /// after InStopAt; null stops at the root. Inactive objects count.
    /// </summary>
    public static T GetComponentInAncestors<T>(this Transform InTransform, bool InIncludeSelf, Transform InStopAt) where T : Component
    {
        Transform Current = InIncludeSelf ? InTransform : InTransform.parent;
        while (Current != null)
        {
            T Found = Current.GetComponent<T>();
            if (Found != null)
            {
                return Found;
            }
            if (Current == InStopAt)
            {
                break;
            }
            Current = Current.parent;
        }
        return null;
    }

    public static T GetComponentInAncestors<T>(this GameObject InGameObject, bool InIncludeSelf, Transform InStopAt) where T : Component
    {
        return InGameObject.transform.GetComponentInAncestors<T>(InIncludeSelf, InStopAt);
    }
}
