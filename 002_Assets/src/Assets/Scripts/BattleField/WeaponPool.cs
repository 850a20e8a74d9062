/*
 * Pool entry for weapons, keyed by a serialized WeaponID that WeaponManager fetches by type and
 * reads Weapon from.
 */
using UnityEngine;
using BriteVel;
using Action = System.Action<UnityEngine.Vector3>;

namespace Battle
{
    public class WeaponPool : PoolItemDictionary<WeaponID, WeaponPool>
    {
        [SerializeField]
        WeaponID key;

        public WeaponComp Weapon { get; private set; }

        public override WeaponID Key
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
            switch (poolEvent)
            {
                case PoolEvent.Start:
                    // Weapon stays null until the pool's Start event has been handled.
                    Weapon = GetComponent<WeaponComp>();
                    break;
            }
        }
    }
}
