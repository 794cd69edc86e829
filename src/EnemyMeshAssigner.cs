/*
 * Picks one random LOD mesh set at Start, assigns it to the renderers by index, then removes this
 * component.
 */
using UnityEngine;

public class EnemyMeshAssigner : MonoBehaviour 
{
	[SerializeField] private SkinnedMeshRenderer[] Renderers;
	[SerializeField] private LODMeshGroup[] MeshVariants;

	void Start()
	{
		AssignRandomMesh();
	}
	
	public void AssignRandomMesh()
	{
		Mesh[] LODMeshes = GetRandomLODMeshes();
		for (int RendererCounter = 0; RendererCounter < this.Renderers.Length; ++RendererCounter)
		{
			// Renderer i receives mesh i, so each variant needs at least as many meshes as there
			// are renderers.
			this.Renderers[RendererCounter].sharedMesh = LODMeshes[RendererCounter];
		}

		Destroy(this);
	}

	Mesh[] GetRandomLODMeshes()
	{
		return this.MeshVariants[Random.Range(0, MeshVariants.Length)].LODMeshes;
	}
}
