/*
 * Base for pooled weapon visuals. It looks up its WeaponPool on the pool's Awake event, leaves Hit
 * for subclasses to launch at a target, and lets callers change the displayed sprite.
 */
using BriteVel;
using UnityEngine;
using WeaponObj = BriteVel.PoolItemDictionary<WeaponID, Battle.WeaponPool>;

namespace Battle
{
    public abstract class WeaponComp : PoolItemComponent
    {
        /// <summary>
        /// Serialized but hidden from the Inspector; it is filled from the same object rather than
        /// assigned by hand.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        protected WeaponPool poolObj;

        [SerializeField]
        private SpriteRenderer spRenderer;

        public override void IPoolEvent(PoolEvent poolEvent)
        {
            switch (poolEvent)
            {
                case PoolEvent.Awake:
                    poolObj = GetComponent<WeaponPool>();
                    break;
            }
        }

        public abstract void Hit(DamageInfo damageInfo, Vector3 from, ObjectDamageable battleObj);

        public void SetSprite(Sprite sprite)
        {
            spRenderer.sprite = sprite;
        }
    }
}
