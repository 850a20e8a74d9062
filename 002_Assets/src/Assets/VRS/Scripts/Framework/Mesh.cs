/*
 * Builds a GameObject holding a quad as large as the viewport of View T, centred on its own
 * origin, and passes it to Viewport<T>. Of the shorter overloads, the Color one builds a new
 * TextureXVrtColor material and the Material one uses white vertex colour.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace BriteVel
{
	public static class MeshGenerator
	{
		public static GameObject Fullscreen<T>(Color color) where T : View, new()
		{
			return Fullscreen<T>(color, MaterialPool.BuildMaterial(MaterialPool.Type.TextureXVrtColor));
		}

		public static GameObject Fullscreen<T>(Material mat) where T : View, new()
		{
			return Fullscreen<T>(Color.white, mat);
		}

		public static GameObject Fullscreen<T>(Color color, Material mat) where T : View, new()
		{
			GameObject go = new GameObject("Fullscreen");
			Mesh mesh = new Mesh();

			// Half the world size of a (1,1) viewport gives the half extents, so the four corners
			// span the whole view.
			Vector2 size = Viewport<T>.ViewportSizeToWorld(new Vector2(1f, 1f)) * 0.5f;

			mesh.vertices = new Vector3[]
			{
				new Vector2(-size.x, -size.y), 
				new Vector2(-size.x, size.y), 
				new Vector2(size.x, size.y), 
				new Vector2(size.x, -size.y)
			};
			// Two triangles, bottom-left/top-left/bottom-right and
			// top-left/top-right/bottom-right, both wound clockwise when seen looking along +z.
			mesh.triangles = new int[] { 0, 1, 3, 1, 2, 3 };

			mesh.colors = new Color[] { color, color, color, color };

			MeshFilter filter = go.GetComponent<MeshFilter>();
			MeshRenderer renderer = go.GetComponent<MeshRenderer>();

			filter = go.AddComponent<MeshFilter>();
			renderer = go.AddComponent<MeshRenderer>();

			filter.mesh = mesh;

			renderer.material = mat;
			renderer.shadowCastingMode = ShadowCastingMode.Off;
			renderer.receiveShadows = false;

			mesh.RecalculateBounds();

			Viewport<T>.AssignToView(go);

			return go;
		}
	}
}
