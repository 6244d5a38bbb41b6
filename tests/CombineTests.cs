/*
 * Gives a mount three mask children with quad meshes, runs DoCombine, and checks that one COMB
 * object holds all their vertices and triangles and that every mask renderer is switched off.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>combineChildMeshes: the unrevealed masks merged into one COMB.</summary>
	public class CombineTests
	{
		[Fact]
		public void DoCombineMergesTheMasksIntoOneCombAndHidesThem()
		{
			Engine.Reset();
			var mount = new GameObject("MaskMount");
			combineChildMeshes ccm = mount.AddComponent<combineChildMeshes>();
			var masks = new Renderer[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject mask = Example.Parts.Shown("statemask", mount, i, 0.5f, 2);
				mask.AddComponent<MeshFilter>().mesh = Example.Parts.Quad();
				masks[i] = mask.GetComponent<Renderer>();
			}
			ccm.DoCombine();
			GameObject comb = GameObject.Find("COMB");
			Mesh mesh = comb.GetComponent<MeshFilter>().mesh;
			Assert.Equal(12, mesh.vertexCount);
			Assert.Equal(18, mesh.triangles.Length);
			Assert.Contains(new Vector3(2.5f, 0.5f, 2.5f), mesh.vertices);
			Assert.All(masks, r => Assert.False(r.enabled));
			Assert.True(ccm.didCombine);
			ccm.DoCombine();
			// After the second call the mount has five children: the three masks and two combined
			// objects, and the one at index 4 again holds 12 vertices.
			Assert.Equal(2, mount.transform.childCount - 3);
			Assert.Equal(12, mount.transform.GetChild(4).GetComponent<MeshFilter>().mesh.vertexCount);
		}
	}
}
