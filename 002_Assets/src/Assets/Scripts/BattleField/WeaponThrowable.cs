/*
 * Flies a pooled projectile from a start point toward a damageable target and applies the stored
 * damage on arrival. Hit records the target and the damage and places the projectile, and Update
 * then steps it each frame. If the target is deactivated first, the projectile is released without
 * dealing damage.
 */
using UnityEngine;
using BriteVel;
using Func = System.Func<UnityEngine.Vector3,System.Action<UnityEngine.Vector3>>;

namespace Battle
{
    public class WeaponThrowable : WeaponComp, ISubscriberDataOnly<PoolEvent>
    {
        private ObjectDamageable target;
        protected DamageInfo damageInfo;

        void ISubscriberDataOnly<PoolEvent>.Event(PoolEvent eventData)
        {
            switch (eventData)
            {
                case PoolEvent.Deactivated:
                    target = null;
                    poolObj.Acquire();
                    break;
            }
        }

        public override void Hit(DamageInfo damageInfo, Vector3 from, ObjectDamageable battleObj)
        {
            this.target = battleObj;
            // Subscribing to the target's pool events lets its deactivation reach this projectile
            // through the Event handler.
            target.SubscriberPoolAdd(this);
            this.damageInfo = damageInfo;

            from.z -= 0.001f;
            PosXY = from;
        }

        void Update()
        {
            var direction = (target.DamagePoint - PosXY);

            // Speed is 20 units per second. At a deltaTime of 0.02 the step is 0.4, so a target
            // 0.3 away is hit this frame instead of being overshot.
            var nextStep = direction.normalized * Time.deltaTime * 20;
            if (direction.sqrMagnitude <= nextStep.sqrMagnitude)
            {
                var destination3 = (Vector3)target.DamagePoint;
                destination3.z = target.Position.z - 0.001f;
                // OnHit runs before TakeDamage and release, so subclass effects appear at the hit
                // point.
                OnHit(destination3);
                target.TakeDamage(damageInfo);
                poolObj.Acquire();
            }
            else
            {
                var destination2 = PosXY + nextStep;
                // Rotates about the view axis so the sprite's up direction points from the target
                // toward the projectile.
                selfTransform.rotation = Quaternion.LookRotation(Vector3.forward, destination2 - target.DamagePoint);
                PosXY = destination2;
            }
        }

        protected virtual void OnHit(Vector3 pos)
        {

        }
    }
}
