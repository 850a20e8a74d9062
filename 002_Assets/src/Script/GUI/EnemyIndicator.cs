/*
 * Pooled indicator showing an enemy's element. SetData picks the matching background and icon
 * sprites, and LateUpdate keeps the icon upright.
 */
namespace Battle.GUI
{
	public class EnemyIndicator : BriteVel.PoolItemList<EnemyIndicator>, EnemyIndicatorManager.IIndicator
	{
		[UnityEngine.SerializeField]
		private UnityEngine.Sprite[] iconBGSprite;

		[UnityEngine.SerializeField]
		private UnityEngine.Sprite[] elementIcons;

		[UnityEngine.SerializeField]
		[UnityEngine.HideInInspector]
		private UnityEngine.SpriteRenderer spRndr;

		[UnityEngine.SerializeField]
		private UnityEngine.SpriteRenderer spBackground;

		[UnityEngine.SerializeField]
		private UnityEngine.Transform iconPos;

		void EnemyIndicatorManager.IIndicator.SetData(EnemyIndicatorManager.Data data)
		{
			// Fire maps to 1, Wood to 2 and every other element to 0. That index selects from both
			// sprite arrays, which need at least three entries.
			int num = 0;
			switch (data.elements)
			{
			case EldeVio.Battle.Property.Element.Fire:
				num = 1;
				break;
			case EldeVio.Battle.Property.Element.Wood:
				num = 2;
				break;
			}
			this.spBackground.sprite = this.iconBGSprite[num];
			this.spRndr.sprite = this.elementIcons[num];
		}

		BriteVel.MonoCached EnemyIndicatorManager.IIndicator.GetMonoCached()
		{
			return this;
		}

		protected override void PoolEventInternal(BriteVel.PoolEvent poolEvent)
		{
			// The icon renderer is added once, on the pool's Prefab event, not on every
			// activation.
			if (poolEvent == BriteVel.PoolEvent.Prefab)
			{
				this.spRndr = this.iconPos.gameObject.AddComponent<UnityEngine.SpriteRenderer>();
			}
		}

		/// <summary>
		/// Resets world rotation after other updates, so the icon stays unrotated whatever its
		/// parents do.
		/// </summary>
		private void LateUpdate()
		{
			this.iconPos.rotation = UnityEngine.Quaternion.identity;
		}
	}
}
