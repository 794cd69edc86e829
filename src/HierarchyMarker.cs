using UnityEngine;

/// <summary>
/// Names a node below a root transform by its path; Target finds it. An empty path names the root.
/// </summary>
[System.Serializable]
public class HierarchyMarker
{
    [SerializeField]
    private Transform Root;
    [SerializeField]
    private string Path = string.Empty;

    public void SetRoot(Transform InRoot)
    {
        Root = InRoot;
    }

    public Transform Target
    {
        get { return string.IsNullOrEmpty(Path) ? Root : Root.Find(Path); }
    }
}
