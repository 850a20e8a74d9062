/*
 * Builds a flat coloured rectangle that fades out vertically. BuildBoard creates the object,
 * builds a four-vertex mesh of worldSize with one corner at the local origin, then moves it to
 * worldPos. Vertex colours give the bottom edge the full colour and the top edge zero alpha. The
 * material comes from MaterialPool. Destroy frees the mesh and material that Build created.
 */
using UnityEngine;
using BriteVel;

namespace Battle.GUI
{
    public class Board : MonoCachedGeneric<Board>
    {
        private Material material;
        private Mesh msh;

        public static Board BuildBoard(Vector2 worldSize, Color color, Vector3 worldPos)
        {
            var board = MonoCached.Build<Board>();
            board.Build(worldSize, color);
            board.selfTransform.position = worldPos;

            return board;
        }

        private void Build(Vector2 worldSize, Color color)
        {
            msh = new Mesh();

            // Vertex order is bottom-left, top-left, top-right, bottom-right. Because the
            // bottom-left vertex sits at the origin, worldPos marks that corner.
            msh.vertices = new Vector3[]
            {
                new Vector2(0f, 0f),
                new Vector2(0f, worldSize.y),
                worldSize,
                new Vector2(worldSize.x, 0f)
            };

            // Triangles 0-1-3 and 1-2-3 split the rectangle along its top-left to bottom-right
            // diagonal.
            msh.triangles = new int[]
            {
                0,1,3,
                1,2,3
            };

            var mf = gameObject.GetComponent<MeshFilter>();
            var mr = gameObject.GetComponent<MeshRenderer>();

            // A MeshRenderer is added only when the MeshFilter is missing, so the code expects
            // both or neither to be present.
            if(mf == null)
            {
                mf = gameObject.AddComponent<MeshFilter>();
                mr = gameObject.AddComponent<MeshRenderer>();
            }

            mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            mr.receiveShadows = false;
            mf.mesh = msh;

            material = MaterialPool.BuildMaterial(MaterialPool.Type.TextureXVrtColor);
            mr.material = material;

            var end = color;
            // Multiplying alpha by 0 keeps the RGB and makes only the top edge fully transparent.
            end.a *= 0f;

            // Vertices 0 and 3 (y = 0) get the full colour and vertices 1 and 2 get the
            // transparent one. For example, red at alpha 1 becomes alpha 0.5 halfway up.
            msh.colors = new Color[]
            {
                color, end, end, color
            };

            // All four UVs are (0,0), so every vertex samples the same texture point, and the
            // shape gets its colour from the vertex colours.
            msh.uv = new Vector2[4];
        }

        private void Destroy()
        {
            Destroy(material);
            Destroy(msh);
        }
    }
}
