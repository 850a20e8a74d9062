/*
 * Plays a fading death effect on a copy of a unit's sprite. The caller passes in a cloned mesh and
 * material with SetUnitSprite, then calls PlayAndAcquire, whose coroutine drives blend and alpha
 * from the animation's progress. The clones belong to this item and are destroyed when the pool
 * deactivates it.
 */
using System.Collections;
using UnityEngine;
using BriteVel;

namespace Battle.Effect
{
	public class AllyDeath : PoolItemList<AllyDeath>
	{
		[SerializeField] private AnimationWrapper anim;
		[SerializeField] private MeshFilter unitMshFilter;
		[SerializeField] private MeshRenderer unitMshRenderer;

		private Material cloneMaterial;
		private Mesh cloneMesh;

		#region IPoolEvent

		protected override void PoolEventInternal(BriteVel.PoolEvent poolEvent)
		{
			switch(poolEvent)
			{
				case BriteVel.PoolEvent.Prefab:
					if(anim == null) anim = GetComponent<AnimationWrapper>();
					break;
				case BriteVel.PoolEvent.Awake:
					break;
				case BriteVel.PoolEvent.Deactivated:
					DestroyClones();
					break;
			}
		}

		#endregion IPoolEvent

		public void PlayAndAcquire()
		{
			// Stops an earlier run so two coroutines never write the material at once when the
			// item is replayed.
			StopAllCoroutines();

			anim.PlayAndAcquire(this);
			StartCoroutine(AnimateDeseperence());
		}

		#region Sets

		public void SetUnitSprite(Mesh cloneUnitMesh, Material cloneUnitMaterial)
		{
			cloneMaterial = cloneUnitMaterial;
			cloneMaterial.shader = MaterialPool.GetShader(MaterialPool.Type.PaletteBlended);
			unitMshRenderer.material = cloneMaterial;

			cloneMesh = cloneUnitMesh;
			unitMshFilter.mesh = cloneMesh;

			// Four white vertex colours, so the mesh must be a four-vertex quad.
			cloneMesh.colors = new Color[]
			{
				Color.white, Color.white, Color.white, Color.white,
			};

			SetMaterialValue(0f);
		}

		#endregion Sets

		#region Monos

		private void OnDestroy()
		{
		}

		#endregion Monos

		#region Destroy

		private void DestroyClones()
		{
			Object.Destroy(cloneMaterial);
			Object.Destroy(cloneMesh);
		}

		#endregion Destroy

		private IEnumerator AnimateDeseperence()
		{
			while(anim.IsPlaying)
			{
				// For example, normalized time 0.25 gives blend 0.25 and alpha 0.75.
				SetMaterialValue(anim.NormalizedTime);				
				yield return null;
			}
			// Pins the end state once playback stops.
			SetMaterialValue(1f);
		}

		private void SetMaterialValue(float value)
		{
			cloneMaterial.SetFloat("_PaletteBlend", value);
			cloneMaterial.SetFloat("_Alpha", 1f - value);
		}
	}
}
