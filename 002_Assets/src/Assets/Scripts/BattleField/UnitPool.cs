/*
 * Pool entries keyed by a serialized string, each pointing at the unit component on its own
 * object. The unit reference is captured when the pool reports the Prefab event. The three closed
 * subclasses let enemy, ally and neutral pools exist as concrete components.
 */
using UnityEngine;
using BriteVel;
using UnityEngine.Events;

namespace Battle
{
    public abstract class UnitPool<T> : PoolItemDictionary<string, UnitPool<T>> where T : UnitBase
    {
        [SerializeField]
        T unit;

        public T Unit
        {
            get
            {
                return unit;
            }
        }

        [SerializeField]
        string key;

        protected UnitPool()
        {

        }

        public override string Key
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

        public void SetKey(string key)
        {
            this.key = key;
        }

        public void SetBufferSize(int buffer)
        {
            // Overwrites the inherited bufferSize for this pool.
            bufferSize = buffer;
        }

        protected override void PoolEventInternal(PoolEvent poolEvent)
        {
            switch (poolEvent)
            {
                case PoolEvent.Prefab:
                    // Until the Prefab event arrives, Unit returns null.
                    unit = gameObject.GetComponent<T>();
                    break;
            }
        }
    }

    public class UnitPoolEnemy : UnitPool<UnitEnemy>
    {
    }

    public class UnitPoolAlly : UnitPool<UnitAlly>
    {
    }

    public class UnitPoolNetrual : UnitPool<UnitBase>
    {
    }
}
