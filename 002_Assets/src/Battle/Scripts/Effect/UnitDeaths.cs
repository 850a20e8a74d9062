/*
 * A pooled death-smoke effect looked up by its ID key. When the pool prepares the prefab, it
 * fetches the animation wrapper if none was assigned. PlayAndAcquire picks a random sprite for the
 * indicator, then passes itself to the wrapper's PlayAndAcquire.
 */
using EldeVio.Battle.Property;
using UnityEngine;
using BriteVel;

namespace Battle.Effect
{
	//death effect, poof smoke
	public class UnitDeath : PoolItemDictionary<UnitDeath.ID, UnitDeath>
	{
		public enum ID
		{
			NONE = 0,
			Normal,
			Boss,
		}

		[SerializeField] private AnimationWrapper anim;
		[SerializeField] private Sprite[] sprites;
		[SerializeField] private SpriteRenderer colorIndicator;

		[SerializeField] private ID key;

		public override ID Key
		{
			get
			{
				return key;
			}
			protected set
			{
				key = value;
			}
		}	

		protected override void PoolEventInternal(BriteVel.PoolEvent poolEvent)
		{
			switch(poolEvent)
			{
				case BriteVel.PoolEvent.Prefab:
					if(anim == null) anim = GetComponent<AnimationWrapper>();
					break;
			}
		}

		public void PlayAndAcquire()
		{
			// The sprite swap is skipped when the array is empty. Random.Range with int bounds
			// excludes the upper bound, so every index can be picked.
			if(sprites != null && sprites.Length > 0) colorIndicator.sprite = sprites[Random.Range(0,sprites.Length)];
			anim.PlayAndAcquire(this);
		}

		public void SetElement(Element element)
		{
		}
	}
}
