/*
 * Merges the listed MeshFilters' meshes into a new mesh on this object at Awake, then removes this
 * component so the merge runs only once.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]

public class CombineMesh : MonoBehaviour
{
	public MeshFilter[] meshFilters;

	private void Awake()
	{
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];

		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		for (int i = 0; i < meshFilters.Length; i++)
		{
			if (meshFilters[i] != null)
			{
				combine[i].mesh = meshFilters[i].sharedMesh;
				// Composing the two matrices expresses each source mesh in this object's local
				// space, so it keeps its world placement.
				combine[i].transform = myTransform * meshFilters[i].transform.localToWorldMatrix;
				
				if (i > 0)
				{
					Destroy(meshFilters[i].gameObject);
				}
			}
		}
		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
		Destroy(this);
	}
}
