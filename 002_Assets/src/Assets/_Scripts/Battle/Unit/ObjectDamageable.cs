/*
 * Defines the events a battlefield object publishes and the base for objects that take hits.
 * TakeDamage lets the subclass apply the damage first, then tells every subscriber. When the pool
 * deactivates the object, its subscribers are dropped, so a reused object starts with none.
 */
using BriteVel;
using UnityEngine;
using EldeVio.Battle.Property;

namespace Battle
{
    public enum ObjectEvent
    {
        TookDamage,
        Dead,
        /// <summary>
        /// Died, Defeated, Destroy and Wastead share Dead's value, so each of them matches the same
        /// event.
        /// </summary>
        Died = Dead,
        Defeated = Dead,
        Destroy = Dead,
        Wastead = Dead,
        /// <summary>
        /// Numbering resumes after Dead, so Stopped is 2 and PropertyHasChanged is 3.
        /// </summary>
        Stopped,
        PropertyHasChanged,
    }

    // Anything on the battlefield that can be hit: its defence, the damage it takes and the events it sends.
    public abstract class ObjectDamageable : Object
    {
        static readonly Vector2 DAMAGE_POINT_OFFSET = new Vector2(0f, 1f);

        private PublisherMass<ObjectEvent> battleEventDic = new PublisherMass<ObjectEvent>();

        public abstract Defense PropDefense { get; }

        // Where hits land: the object's waist.
        public Vector2 DamagePoint
        {
            // For example, an object at (4, 2) is hit at (4, 3).
            get { return PosXY + DAMAGE_POINT_OFFSET; }
        }

        public void TakeDamage(DamageInfo damageInfo)
        {
            CalculateDamage(damageInfo);
            // This is sent after CalculateDamage, so subscribers already see the changed state.
            SendEvent(ObjectEvent.TookDamage);
        }

        protected abstract void CalculateDamage(DamageInfo damageInfo);

        protected void SendEvent(ObjectEvent objectEvent)
        {
            battleEventDic.Send(objectEvent);
        }

        public void SubscriberBattleAdd(ISubscriberDataOnly<ObjectEvent> subscriber)
        {
            battleEventDic.Add(subscriber);
        }

        public void SubscriberBattleRemove(object subscriber)
        {
            battleEventDic.Remove(subscriber);
        }

        public override void IPoolEvent(PoolEvent poolEvent)
        {
            base.IPoolEvent(poolEvent);

            switch (poolEvent)
            {
                case PoolEvent.Deactivated:
                    battleEventDic.Clear();
                    break;
            }
        }
    }
}
