/*
 * Draws a ring effect as three stacked quads that share one texture, each quad sampling its own
 * quarter of a 2x2 atlas with its own vertex color. On the pool's prefab event it builds the mesh
 * and an additive material. On each pooled Awake it clones the mesh. Update then rotates each
 * quad's UV rectangle about its quarter's center, which spins the texture inside the quad.
 */
using UnityEngine;
using BriteVel;

namespace Battle.Effect
{
	public class UnitRing : Effect
	{
		/// <summary>
		/// Adding this moves a UV rectangle from the bottom row of the atlas to the top row.
		/// </summary>
		private static readonly Vector2 rowOffset = new Vector2(0f, 0.5f);

		[SerializeField] private Texture2D ring;
		[SerializeField, HideInInspector] private Mesh ringMesh;
		Material ringMaterial;

		private bool isPoolPrefab;

		private float angle;

		#region Mesh

		/// <summary>
		/// Each group of four UVs matches the corner order of one quad in BuildMesh. Each rectangle
		/// is 0.375 wide, inset 0.0625 inside its 0.5 quarter. Update keeps rewriting this array,
		/// so it holds the current rotation.
		/// </summary>
		private Vector2[] uvs = new Vector2[]
		{
			//set1
			new Vector2(  0.0625f , 0.0625f ),
			new Vector2(  0.0625f, 0.4375f ),
			new Vector2(  0.4375f , 0.4375f ),
			new Vector2(  0.4375f , 0.0625f),

			//set2
			new Vector2(   0.5625f , 0.0625f ),
			new Vector2(  0.5625f , 0.4375f ),
			new Vector2(  0.9375f , 0.4375f ),
			new Vector2(  0.9375f , 0.0625f ),

			//set3
			new Vector2(  0.0625f , 0.0625f )+rowOffset,
			new Vector2(  0.0625f, 0.4375f )+rowOffset,
			new Vector2(  0.4375f , 0.4375f )+rowOffset,
			new Vector2(  0.4375f , 0.0625f)+rowOffset,
		};

		#endregion Mesh

		#region IPoolEvent

		public override void IPoolEvent(PoolEvent poolEvent)
		{
			switch(poolEvent)
			{
				case PoolEvent.Prefab:
					isPoolPrefab = true;
					BuildMesh();

					ringMaterial = MaterialPool.BuildMaterial(MaterialPool.Type.ColorAlphaAdd);
					ringMaterial.name = GetType().Name;
					ringMaterial.mainTexture = ring;
					GetComponent<MeshRenderer>().material = ringMaterial;
					GetComponent<MeshFilter>().sharedMesh = ringMesh;
					break;
				case PoolEvent.Awake:
					// Instances share the prefab's mesh until this clone. Without it, every
					// instance's Update would write UVs into one shared mesh.
					ringMesh = Instantiate(ringMesh);
					GetComponent<MeshFilter>().sharedMesh = ringMesh;
					break;
			}
		}

		#endregion IPoolEvent

		#region Gameloop

		private void Update()
		{
			angle += Time.deltaTime * 2f;

			var angles = new float[]
			{
				0.01f,
				-0.01f,
				0.005f,
			};

			var centers = new Vector2[]
			{
				new Vector2(0.25f, 0.25f),
				new Vector2(0.75f, 0.25f),
				new Vector2(0.25f, 0.75f),
			};

			// Each frame, quad 0 turns by +0.01 rad, quad 1 by -0.01 and quad 2 by +0.005 about
			// the centers (0.25,0.25), (0.75,0.25) and (0.25,0.75). The step is per frame and not
			// multiplied by delta time.
			for(int i = 0; i < angles.Length; i++)
			{
				var center = centers[i];

				var cos = Mathf.Cos(angles[i]);
				var sin = Mathf.Sin(angles[i]);

				int k = i * 4;
                int kk = k + 4;
                for(; k < kk; k++)
                {
                    var pt = uvs[k] - center;

                    Vector2 result;

                    result.x = pt.x * cos - pt.y * sin;
                    result.y = pt.x * sin + pt.y * cos;

                    uvs[k] = center + result;
                }
			}

			ringMesh.uv = uvs;
		}

		#endregion Gameloop

		#region Builds

		/// <summary>
		/// Builds three identical 3.84 by 1.536 quads centered on the origin. They differ only in
		/// UV region and vertex color (core, edge, outer).
		/// </summary>
		private void BuildMesh()
		{
			var width = 1.92f;
			var height = 0.768f;
			ringMesh = new Mesh();

			Vector3[] vertices = new Vector3[]
			{
				(Vector3)new Vector2(-width, -height),
				(Vector3)new Vector2(-width, height),
				(Vector3)new Vector2(width, height),
				(Vector3)new Vector2(width, -height),

				(Vector3)new Vector2(-width, -height),
				(Vector3)new Vector2(-width, height),
				(Vector3)new Vector2(width, height),
				(Vector3)new Vector2(width, -height),

				(Vector3)new Vector2(-width, -height),
				(Vector3)new Vector2(-width, height),
				(Vector3)new Vector2(width, height),
				(Vector3)new Vector2(width, -height),
			};

			ringMesh.vertices = vertices;
			ringMesh.uv = uvs;

			ringMesh.triangles = new int[]
			{
				//0set1
				0, 1, 3,
				1, 2, 3,

				//1set
				4, 5, 7,
				5, 6, 7,

				//2 set
				8, 9, 11,
				9, 10, 11,
			};

			var core = new Color(0f, 0f, 1f, 1f);
			var edge = new Color(0.25f, 0.25f, 1f, 1f);
			var outer = new Color(0.25f, 0f, 0.8f, 1f);
			ringMesh.colors = new Color[]
				{
					//0
					core, core, core, core,
					//1
					edge,edge,edge,edge,
					//2
					outer, outer, outer, outer,
				};
		}

		#endregion Builds

		#region Destroy

		private void OnDestroy()
		{
			// Only the prefab built the material, so only the prefab destroys it. Each object
			// destroys the mesh it holds, whether built or cloned.
			if(isPoolPrefab)
			{
				Destroy(ringMaterial);
			}
			Destroy(ringMesh);
		}

		#endregion Destroy
	}
}
