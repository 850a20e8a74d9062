/*
 * Draws a unit's health bar as one mesh built from two sliced sprites, a background and a fill
 * line. On the prefab, the PoolEvent.Prefab branch bakes both sprites into a single 24-vertex mesh
 * and stores its rest vertex positions. Each pooled copy clones that mesh on Awake, so it can edit
 * its own vertices. SetData binds the bar to an ObjectDamageable, stretches the background and
 * tints the fill. Later damage or property events move the fill's right end to health divided by
 * maxValue.
 */
using UnityEngine;
using System.Linq;
using BriteVel;

namespace Battle.GUI {
    public class ProgressBar : PoolItemList<ProgressBar>, ISubscriberDataOnly<ObjectEvent>, ISubscriberDataOnly<PoolEvent> {

        ObjectDamageable objectDamagable;

        /// <summary>
        /// Health that maps to a full bar; UpdateLine receives current health divided by this.
        /// </summary>
        float maxValue;
        /// <summary>
        /// World-space length of a full bar, added as an x offset to the stretchable vertices.
        /// </summary>
        float normalizedWidth;

        [SerializeField]
        MeshFilter lineMeshFilter;

        [SerializeField]
        Sprite line;

        [SerializeField]
        Sprite lineBG;

        [SerializeField]
        [HideInInspector]
        Mesh lineMesh;

        /// <summary>
        /// Rest positions of the combined mesh, taken at prefab time; every later edit is this plus
        /// an offset, so offsets never accumulate.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        Vector3[] lineVertArray;

        /// <summary>
        /// Not serialized, so copies made with Instantiate read false and clone their own mesh on
        /// Awake.
        /// </summary>
        bool isPrefab;

        void ISubscriberDataOnly<PoolEvent>.Event(PoolEvent eventData)
        {
            switch (eventData)
            {
                case PoolEvent.Deactivated:
                    UnSubscribeFromUnit();
                    break;
                default:
                    break;
            }
        }

        void ISubscriberDataOnly<ObjectEvent>.Event(ObjectEvent eventData)
        {
            switch (eventData)
            {
                case ObjectEvent.TookDamage:
                case ObjectEvent.PropertyHasChanged:
                    UpdateLine (objectDamagable.PropDefense.h / maxValue);
                    break;
            }
        }
        /// <summary>
        /// Builds three quads from a sliced sprite: left cap (vertices 0-3), stretchable center
        /// (4-7) and right cap (8-11).
        /// </summary>
        static Mesh SpriteToMesh (Sprite sprite) {
            Vector4 border = sprite.border;
            Vector2[] vertices = sprite.vertices;
            Vector2[] uvs = sprite.uv;
            Vector3 highEdge = vertices[0], lowEdge = vertices[1];
            Vector2 highEdgeUv = uvs[0], lowEdgeUv = uvs[1];

            for (int i = 0; i < vertices.Length; i++) {
                lowEdge = Vector2.Min (lowEdge, vertices[i]);
                highEdge = Vector2.Max (highEdge, vertices[i]);
                lowEdgeUv = Vector2.Min (lowEdgeUv, uvs[i]);
                highEdgeUv = Vector2.Max (highEdgeUv, uvs[i]);
            }

            // Border widths as fractions of the sprite width; x is the left border and z the right
            // border.
            float ratioScaleX = border.x / sprite.rect.width;
            float ratioScaleY = border.z / sprite.rect.width;

            Vector3[] verts = new Vector3[] { lowEdge, new Vector2 (lowEdge.x, highEdge.y), new Vector2 (highEdge.x * ratioScaleX, highEdge.y), new Vector2 (highEdge.x * ratioScaleX, lowEdge.y), Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, new Vector2 (highEdge.x - highEdge.x * ratioScaleY, lowEdge.y), new Vector2 (highEdge.x - highEdge.x * ratioScaleY, highEdge.y), highEdge, new Vector2 (highEdge.x, lowEdge.y) };

            verts[4] = verts[3]; // center left
            verts[5] = verts[2]; // center right
            verts[6] = verts[9]; // normalize left
            verts[7] = verts[8]; // normalize right
            int[] triangles = new int[] { 0, 1, 3, 3, 1, 2, 4, 5, 7, 7, 5, 6, 8, 9, 11, 11, 9, 10 };
            Vector2[] uv = new Vector2[verts.Length];
            Vector3 size = highEdge - lowEdge;
            Vector3 uvSize = highEdgeUv - lowEdgeUv;
            Color[] colors = new Color[verts.Length];

            // UVs are taken from the unshifted positions, so the later shift moves geometry
            // without changing texture mapping.
            for (int i = 0; i < uv.Length; i++) {
                Vector3 relativePos = (verts[i] - lowEdge);
                float fractionX = relativePos.x / size.x;
                float fractionY = relativePos.y / size.y;
                uv[i] = lowEdgeUv + new Vector2 (uvSize.x * fractionX, uvSize.y * fractionY);
                colors[i] = Color.white;
            }
            // Moves the center's right edge and the right cap left by the right cap's start, so
            // they begin at x 0; adding a width to vertices 6-11 then stretches only the center
            // quad.
            Vector3 right = new Vector3 (highEdge.x - highEdge.x * ratioScaleY, 0);
            for (int i = verts.Length - 6; i < verts.Length; i++) {
                verts[i] -= right;
            }
            Mesh bg = new Mesh ();
            bg.vertices = verts;
            bg.triangles = triangles;
            bg.uv = uv;
            bg.colors = colors;
            bg.RecalculateBounds ();
            return bg;
        }

        /// <summary>
        /// Expects the mesh already cloned on Awake; it subscribes to the unit and shows the bar
        /// full.
        /// </summary>
        public void SetData (ObjectDamageable objectDamagable, Color color, float maxHealth, float width, Vector3 pos) {
            this.objectDamagable = objectDamagable;
            objectDamagable.SubscriberPoolAdd(this);
            objectDamagable.SubscriberBattleAdd(this);
            enabled = true;

            this.maxValue = maxHealth;
            Transform tr = lineMeshFilter.transform;
            // The mesh grows rightward from its origin, so shifting left by half the width centres
            // the bar on pos.
            tr.localPosition = new Vector3 (-width * 0.5f, 0) + pos;
            this.normalizedWidth = width;

            Vector3[] verts = lineMesh.vertices;
            // Indices 6-11 of 24 are the background's stretchable vertices, as CombineMeshes
            // places the background first.
            for (int i = (verts.Length - (6 * 3)); i < verts.Length - (6 * 2); i++) {
                verts[i] = lineVertArray[i] + new Vector3 (normalizedWidth, 0);
            }

            Color[] colors = lineMesh.colors;
            // The last 12 vertices are the fill mesh, so only the fill gets the color.
            for (int i = (colors.Length - (6 * 2)); i < colors.Length; i++) {
                colors[i] = color;
            }

            lineMesh.vertices = verts;
            lineMesh.colors = colors;

            UpdateLine (1f);
        }

        /// <summary>
        /// The null check makes a second call a no-op, since both Deactivated handlers reach here.
        /// </summary>
        void UnSubscribeFromUnit () {
            if (objectDamagable != null) {
                objectDamagable.SubscriberPoolRemove(this);
                objectDamagable.SubscriberBattleRemove(this);
                objectDamagable = null;
                enabled = false;

                Acquire ();
            }
        }

        protected override void PoolEventInternal(PoolEvent poolEvent) {
            switch (poolEvent)
            {
                case PoolEvent.Prefab:
                    Mesh Bgmesh = SpriteToMesh (lineBG);
                    Mesh LineMesh = SpriteToMesh (line);

                    var combine0 = new CombineInstance ();
                    combine0.mesh = Bgmesh;
                    combine0.transform = Matrix4x4.identity;

                    var combine1 = new CombineInstance ();
                    combine1.mesh = LineMesh;
                    combine1.transform = Matrix4x4.identity;

                    lineMesh = new Mesh ();
                    // Background is listed first, so it occupies vertices 0-11 and the fill 12-23.
                    lineMesh.CombineMeshes (new CombineInstance[] { combine0, combine1 });

                    Destroy(LineMesh);
                    Destroy(Bgmesh);

                    lineMesh.MarkDynamic ();
                    lineMesh.name = "LineMesh";
                    lineVertArray = lineMesh.vertices;
                    lineMesh.RecalculateBounds ();

                    enabled = false;
                    isPrefab = true;
                    break;
                case PoolEvent.Awake:
                    if (!isPrefab) {
                        // Gives this instance its own mesh, so vertex edits don't reach the prefab
                        // or other bars; OnDestroy frees it.
                        lineMesh = Instantiate (lineMesh) as Mesh;
                        lineMeshFilter.sharedMesh = lineMesh;
                    }
                    break;
                case PoolEvent.Deactivated:
                    UnSubscribeFromUnit ();
                    break;
            }
        }

        /// <summary>
        /// Example: maxValue 100, health 40, width 2 gives value 0.4, and the fill's last six
        /// vertices move 0.8 right of rest.
        /// </summary>
        void UpdateLine (float value) {
            Vector3[] verts = lineMesh.vertices;

            if (value > 0) {
                for (int i = verts.Length - 6; i < verts.Length; i++) {
                    verts[i] = lineVertArray[i] + new Vector3 (value * normalizedWidth, 0);
                }
            } else {
                // At zero or below the vertices are left as they were and Acquire is called
                // instead.
                Acquire ();
            }

            lineMesh.vertices = verts;
        }

        void OnDestroy () {
            Destroy (lineMesh);
        }
    }
}
