using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on a level's mask mount point. The cells mount their unrevealed state masks here, and
/// DoCombine merges them into one mesh object named "COMB"; simulation looks it up by that name
/// and destroys it again before the masks go back to their cells.
/// </summary>
[System.Serializable]
public class combineChildMeshes : MonoBehaviour
{
	public bool didCombine;

	public virtual void DoCombine()
	{
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		List<CombineInstance> combine = new List<CombineInstance>();
		Material partMaterial = null;
		foreach (MeshFilter part in meshFilters)
		{
			// A COMB that is still waiting for its Destroy is not merged again.
			if (part.gameObject.name == "COMB" || part.sharedMesh == null)
			{
				continue;
			}
			CombineInstance instance = new CombineInstance();
			instance.mesh = part.sharedMesh;
			instance.transform = transform.worldToLocalMatrix * part.transform.localToWorldMatrix;
			combine.Add(instance);
			Renderer partRenderer = part.GetComponent<Renderer>();
			if (partRenderer != null)
			{
				partMaterial = partRenderer.sharedMaterial;
				partRenderer.enabled = false;
			}
		}
		GameObject comb = new GameObject("COMB");
		comb.transform.SetParent(transform, false);
		Mesh combined = new Mesh();
		combined.CombineMeshes(combine.ToArray());
		comb.AddComponent<MeshFilter>().mesh = combined;
		comb.AddComponent<MeshRenderer>().sharedMaterial = partMaterial;
		didCombine = true;
	}
}
