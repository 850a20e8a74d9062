/*
 * A throwable weapon with a particle trail that runs while the pooled object is active. It also
 * bursts an element effect at the point where the shot lands.
 */
using Battle.Effect;
using UnityEngine;
using WeaponObj = BriteVel.PoolItemDictionary<WeaponID, Battle.WeaponPool>;

namespace Battle
{
    public class WeaponMagic : WeaponThrowable
    {
        [SerializeField]
        ParticleSystem particle;

        protected override void Awake()
        {
            base.Awake();
            // Stopped at startup, so the trail plays only between the pool's Activated and
            // Deactivated events.
            particle.Stop();
        }

        protected override void OnHit(Vector3 pos)
        {
            base.OnHit(pos);
            ParticleBurstElement.Burst(damageInfo.element, pos);
        }

        public override void IPoolEvent(BriteVel.PoolEvent poolEvent)
        {
            base.IPoolEvent(poolEvent);
            switch (poolEvent)
            {
                case BriteVel.PoolEvent.Activated:
                    // Clearing first removes particles left over from this pooled object's
                    // previous use.
                    particle.Clear();
                    particle.Play();
                    break;
                case BriteVel.PoolEvent.Deactivated:
                    particle.Stop();
                    break;
            }
        }
    }
}
