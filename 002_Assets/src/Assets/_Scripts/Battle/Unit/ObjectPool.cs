using UnityEngine;
using BriteVel;

namespace Battle
{
    /// <summary>
    /// A pooled battlefield object that is no unit (the maou, the house's range circle), keyed by what it is.
    /// </summary>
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
            get
            {
                return key;
            }
            protected set
            {
                key = value;
            }
        }

        protected override void PoolEventInternal(PoolEvent poolEvent)
        {
        }
    }
}
