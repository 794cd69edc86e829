using UnityEngine;

/// <summary>
/// One mesh variant of an enemy: a mesh for each of its LOD renderers, in renderer order.
/// </summary>
[System.Serializable]
public class LODMeshGroup
{
    public Mesh[] LODMeshes;
}
