/*
 * Collects every transform below a root, depth-first with each parent before its own children and
 * the root itself left out. It can also filter them to those carrying a given component type.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SceneTools 
{
  public static List<Transform> GetAllNestedChildrenInTransform(Transform transform)
  {
    List<Transform> nestedChildren = new List<Transform>();

    if (transform.childCount > 0)
    {
      foreach (Transform child in transform)
      {
        nestedChildren.Add(child);
        // The helper appends to the same list it returns, so reassigning keeps one growing list.
        // Example: root A with child B, whose child is C, gives [B, C].
        nestedChildren = RecursivelyFindChildren(child, nestedChildren);
      }
    }

    return nestedChildren;
  }

  private static List<Transform> RecursivelyFindChildren(Transform toSearch, List<Transform> runningList)
  {
    if (toSearch.childCount > 0)
    {
      foreach (Transform child in toSearch)
      {
        runningList.Add(child);
        RecursivelyFindChildren(child, runningList);
      }
    }

    return runningList;
  }

  public static List<Component> GetAllNestedComponentsInTransform(Transform transform, Component component)
  {
    List<Component> newList = new List<Component>();
    List<Transform> nestedChildren = GetAllNestedChildrenInTransform(transform);
    for (int i = 0; i < nestedChildren.Count; ++i)
    {
      // Only the argument's runtime type is used, and GetComponent returns at most one match per
      // transform.
      Component newColl = nestedChildren[i].GetComponent(component.GetType());
      if (newColl != null)
      {
        newList.Add(newColl);
      }
    }
    return newList;
  }

  public static void ReportParent(Transform trans)
  {
    if (trans.parent != null)
    {
      Transform parent = trans.parent;
      ReportParent(parent);
    }
  }
}
