/*
 * Draws editor gizmos for every transform below this object, whether or not it is selected.
 * OnDrawGizmos first builds a small pyramid mesh once, then walks the child hierarchy recursively.
 * For each child it draws that mesh from the parent toward the child, plus a line joining them and
 * a wire sphere at the parent.
 */
using UnityEngine;

namespace ZalneLia.Extension
{
	/** ボーンの描画をします */
	public class BoneGizmo : MonoBehaviour
	{
		static Color	ColorBone	= new Color(0,0,1,0.25f);
		static Color	ColorJoint	= new Color(1,1,1,0.25f);
		
		private Mesh	meshBone;
		
		/// <summary>
		/// Ratio of an equilateral triangle's height to its half side. With width 0.2, the height
		/// below is 0.2 × 1.732 × 0.5 ≈ 0.173.
		/// </summary>
		private static readonly float TriangleHeight = Mathf.Sqrt(3f);
		
		private void CreateBoneMesh()
		{
			// The mesh is built once and reused on every later gizmo pass; HideAndDontSave keeps
			// it out of the hierarchy and out of saved scenes.
			if(meshBone != null)
			{
				return;
			}
			
			meshBone = new Mesh();
			
			float width	= 0.2f;
			float height = width * TriangleHeight * 0.5f;
			// The apex sits at z = 1 and the base triangle lies in the z = 0 plane, so scaling z
			// by the bone length puts the apex exactly on the child.
			meshBone.vertices = new Vector3[]
			{
				new Vector3(0, 0, 1),
				new Vector3(width, -height, 0),
				new Vector3(0, height, 0),
				new Vector3(-width, -height, 0)
			};
			
			meshBone.uv = new Vector2[]
			{
				new Vector2(0, 0),
				new Vector2(0, 0),
				new Vector2(0, 0),
				new Vector2(0, 0)
			};
			
			// Only the three side faces are listed; the base triangle stays open.
			meshBone.triangles = new int[]
			{
				0, 1, 2, 0, 2, 3, 0, 3, 1
			};
			
			meshBone.RecalculateNormals();	// 法線を計算する
			meshBone.RecalculateBounds();	// 境界を計算する
			
			meshBone.hideFlags = HideFlags.HideAndDontSave;
		}
		
		// 選択してなくても表示してあげる
		private void DrawBoneGizmos(Transform parent)
		{
			foreach(Transform t in parent)
			{
				// 子があったら再帰としてDrawを呼ぶ。(葉までくると子がでないので呼び出されない)
				DrawBoneGizmos(t);
				//止め
				if(t.parent == null || t == parent)
				{
					continue;
				}

				//見た目の色を決める
				Gizmos.color = ColorBone;

				if(meshBone != null)
				{
					float boneLength	= Vector3.Distance(t.position, t.parent.position);
					float boneScale		= boneLength * 0.5f;
					// The bone's thickness is half its length, capped at 0.5. A 0.4 bone gets 0.2,
					// while a 3.0 bone gets 1.5, clamped to 0.5.
					boneScale = boneScale > 0.5f ? 0.5f : boneScale;
					Vector3 scale = new Vector3(boneScale, boneScale, boneLength);	// x.y  to boneScale, z to boneLength
					// Turns the mesh's local +z toward the child, so the pyramid points from the
					// parent joint to the child.
					Quaternion rotation = Quaternion.LookRotation((t.position - t.parent.position).normalized, Vector3.up);
					Gizmos.DrawMesh(meshBone, t.parent.position, rotation, scale);
					Gizmos.DrawWireMesh(meshBone, t.parent.position, rotation, scale);
				}

				//ボーンを線で結ぶ処理
				Gizmos.DrawLine(t.position, t.parent.position);

				//関節部をワイヤーフレームの球で表示
				Gizmos.color = ColorJoint;
				Gizmos.DrawWireSphere(t.parent.position, 0.05f);
			}
		}
		
		private void OnDrawGizmos()
		{
			CreateBoneMesh();
			DrawBoneGizmos(transform);	// 自分以下の子のDraw処理に飛ばす
		}
		
		private void OnDrawGizmosSelected()
		{
		}
	}
}
