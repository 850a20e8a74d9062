/*
 * Builds a quad from the origin to the field's maximum x and y, textured with the stage picture.
 * It sits at the bounds' z depth and is handed to the game view.
 */
using UnityEngine;
using UnityEngine.Rendering;
using BriteVel;

namespace Battle
{
    /// <summary>
    /// The stage's background picture, stretched over the field's bounds behind the field.
    /// </summary>
    public static class Background
    {
        public static void Build(Texture2D texture, Vector3 boundsMax)
        {
            GameObject go = new GameObject("Background");
            Mesh mesh = new Mesh();

            // The corners go bottom-left, top-left, top-right, bottom-right. The UVs follow the
            // same order, so the texture spans the quad exactly once.
            mesh.vertices = new Vector3[]
            {
                new Vector2(0f, 0f),
                new Vector2(0f, boundsMax.y),
                new Vector2(boundsMax.x, boundsMax.y),
                new Vector2(boundsMax.x, 0f)
            };
            // These are two triangles, 0-1-3 and 1-2-3, sharing the top-left to bottom-right
            // diagonal.
            mesh.triangles = new int[] { 0, 1, 3, 1, 2, 3 };
            mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
            // The bounds are recomputed from the new vertices so that culling sees the whole quad.
            mesh.RecalculateBounds();

            Material mat = MaterialPool.BuildMaterial(MaterialPool.Type.Texture);
            mat.mainTexture = texture;

            go.AddComponent<MeshFilter>().mesh = mesh;
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.material = mat;
            renderer.shadowCastingMode = ShadowCastingMode.Off;
            renderer.receiveShadows = false;

            go.transform.position = new Vector3(0f, 0f, boundsMax.z);
            Viewport<ViewGame>.AssignToView(go);
        }
    }
}
