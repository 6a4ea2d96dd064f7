/*
 * Shifts the texture coordinates of a child mesh by uvShifted, using a copy of the mesh so the
 * shared asset is left untouched. Each ShiftMeshUV call first puts back the stored original and
 * destroys the previous copy, so shifts do not add up. A zero shift just restores the original.
 * The mesh comes from a SkinnedMeshRenderer if one is found, otherwise from a MeshFilter.
 */
using UnityEngine;

namespace ZalneLia.Extension
{
	public class MeshUVShifter : MonoBehaviour
	{
		[SerializeField]
		Vector2 uvShifted = Vector2.zero;
		
		[SerializeField]
		SkinnedMeshRenderer refSkinnedMeshRenderer = null;
		/// <summary>
		/// The two properties exclude each other: once refMeshFilter is set this returns null.
		/// Otherwise it caches the first SkinnedMeshRenderer found in the children.
		/// </summary>
		public SkinnedMeshRenderer skinnedMeshRenderer
		{
			get
			{
				if(refMeshFilter != null) return null;
				return refSkinnedMeshRenderer ?? (refSkinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>());
			}
		}

		[SerializeField]
		MeshFilter refMeshFilter = null;
		public MeshFilter meshFilter
		{
			get
			{
				if(refSkinnedMeshRenderer != null) return null;
				return refMeshFilter ?? (refMeshFilter = GetComponentInChildren<MeshFilter>());
			}
		}

		private Mesh meshShifted;
		private Mesh meshBackup;

		private void ShiftSkinnedMeshUV(Vector2 shiftUV)
		{
			// Undoes the previous shift. DestroyImmediate is used outside play mode and a deferred
			// Destroy in play mode.
			if(meshShifted != null)
			{
				if(!Application.isPlaying)
				{
					DestroyImmediate(meshShifted);
				}
				else
				{
					Destroy(meshShifted);
				}
				meshShifted = null;
				skinnedMeshRenderer.sharedMesh = meshBackup;
			}

			if(shiftUV == Vector2.zero)
			{
				return;
			}

			meshBackup = skinnedMeshRenderer.sharedMesh;
			// Works on an instantiated copy so other users of the original mesh keep their UVs.
			meshShifted = Instantiate(meshBackup);

			Vector2[] uv = meshShifted.uv;
			for(int i = 0; i < uv.Length; i++)
			{
				// Each UV is offset equally; (0.25, 0.5) shifted by (0.5, 0) becomes (0.75, 0.5).
				uv[i] += shiftUV;
			}
			meshShifted.uv = uv;
			skinnedMeshRenderer.sharedMesh = meshShifted;
		}

		private void ShiftMeshFilterUV(Vector2 shiftUV)
		{
			if(meshShifted != null)
			{
				if(!Application.isPlaying)
				{
					DestroyImmediate(meshShifted);
				}
				else
				{
					Destroy(meshShifted);
				}
				meshShifted = null;
				meshFilter.sharedMesh = meshBackup;
			}

			if(shiftUV == Vector2.zero)
			{
				return;
			}

			meshBackup = meshFilter.sharedMesh;
			meshShifted = Instantiate(meshBackup);

			Vector2[] uv = meshShifted.uv;
			for(int i = 0; i < uv.Length; i++)
			{
				uv[i] += shiftUV;
			}
			meshShifted.uv = uv;
			meshFilter.sharedMesh = meshShifted;
		}

		/// <summary>
		/// The skinned renderer is tried first; the mesh filter is used only when no skinned
		/// renderer is found.
		/// </summary>
		public void ShiftMeshUV()
		{
			if(skinnedMeshRenderer != null)
			{
				ShiftSkinnedMeshUV(uvShifted);
			}
			else if(meshFilter != null)
			{
				ShiftMeshFilterUV(uvShifted);
			}
		}
	}
}
