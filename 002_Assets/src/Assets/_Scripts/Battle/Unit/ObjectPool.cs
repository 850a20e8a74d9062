using UnityEngine;
using BriteVel;

namespace Battle
{
    // TODO(battle): a pooled battlefield object (the maou, the house's range circle), like WeaponPool.
    public class ObjectPool : PoolItemDictionary<ObjectPool.ID, ObjectPool>
    {
        public enum ID
        {
            Devil,
            HouseRange,
        }

        [SerializeField]
        ID key;

        public override ID Key
        {
            get { return key; }
            protected set { key = value; }
        }

        protected override void PoolEventInternal(PoolEvent poolEvent)
        {
        }
    }
}
