/*
 * Describes one hit: the Attack and Element it carries, and an IAttacker that says where it came
 * from. AttackerObject wraps an ObjectDamageable and forwards position, object and pool-event
 * subscriptions to it. AttackerPosition gives a fixed point and reports subscriptions as accepted
 * without keeping them. AttackerNone has no source: it returns a zero position and a null object,
 * and refuses subscriptions. The bool from SubscriberAdd tells the receiver whether the
 * subscription was accepted.
 */
using EldeVio.Battle.Property;
using UnityEngine;
using BriteVel;
using EldeVio.Battle;

namespace Battle
{
    public struct DamageInfo
    {
        public Attack attack;
        public Element element;
        /// <summary>
        /// The private setter means this is set only through the constructor.
        /// </summary>
        public IAttacker attacker { get; private set; }
        public struct AttackerObject : IAttacker
        {
            ObjectDamageable obj;

            public AttackerObject(ObjectDamageable obj)
            {
                this.obj = obj;
            }

            Vector3 IAttacker.Position()
            {
                return obj.Position;
            }

            /// <summary>
            /// Subscribes only while the object is active and enabled, and returns that same state,
            /// so false means no subscription was made.
            /// </summary>
            bool IAttacker.SubscriberAdd(ISubscriberDataOnly<PoolEvent> subscriber)
            {
                if(obj.isActiveAndEnabled)
                {
                    obj.SubscriberPoolAdd(subscriber);
                }
                return obj.isActiveAndEnabled;
            }

            bool IAttacker.SubscriberAdd<T>(ISubscriber<PoolEvent, T> subscriber, T eventType)
            {
                if(obj.isActiveAndEnabled)
                {
                    obj.SubscriberPoolAdd(subscriber, eventType);
                }
                return obj.isActiveAndEnabled;
            }

            /// <summary>
            /// Forwarded whether or not the object is active.
            /// </summary>
            void IAttacker.SubscriberRemove(object subscriber)
            {
                obj.SubscriberPoolRemove(subscriber);
            }

            ObjectDamageable IAttacker.GetObjectDamageable()
            {
                return obj;
            }
        }

        /// <summary>
        /// A fixed-point source with no lifetime to watch, so subscribing succeeds without storing
        /// anything and removal does nothing.
        /// </summary>
        public struct AttackerPosition : IAttacker
        {
            private Vector3 position;
            public AttackerPosition(Vector3 position)
            {
                this.position = position;
            }
            
            bool IAttacker.SubscriberAdd(ISubscriberDataOnly<PoolEvent> subscriber)
            {
                return true;
            }
            bool IAttacker.SubscriberAdd<T>(ISubscriber<PoolEvent, T> subscriber, T eventType)
            {
                return true;
            }
            void IAttacker.SubscriberRemove(object subscriber)
            {

            }
            Vector3 IAttacker.Position()
            {
                return position;
            }

            ObjectDamageable IAttacker.GetObjectDamageable()
            {
                return null;
            }
        }

        /// <summary>
        /// Used where a hit has no source, as the lightning item does; subscription fails and the
        /// position is the origin.
        /// </summary>
        public struct AttackerNone : IAttacker
        {
            bool IAttacker.SubscriberAdd(ISubscriberDataOnly<PoolEvent> subscriber)
            {
                return false;
            }
            bool IAttacker.SubscriberAdd<T>(ISubscriber<PoolEvent, T> subscriber, T eventType)
            {
                return false;
            }

            void IAttacker.SubscriberRemove(object subscriber)
            {

            }
            Vector3 IAttacker.Position()
            {
                return Vector3.zero;
            }

            ObjectDamageable IAttacker.GetObjectDamageable()
            {
                return null;
            }
        }

        /// <summary>
        /// Chaining to this() sets the auto-property's backing field to its default before the body
        /// runs, which a struct constructor needs before it can assign attacker.
        /// </summary>
        public DamageInfo(Attack attack, Element element, IAttacker attacker) : this()
        {
            this.attack = attack;
            this.element = element;
            this.attacker = attacker;
        }

        public interface IAttacker
        {
            bool SubscriberAdd(ISubscriberDataOnly<PoolEvent> subscriber);
            bool SubscriberAdd<T>(ISubscriber<PoolEvent, T> subscriber, T eventType);
            void SubscriberRemove(object subscriber);
            ObjectDamageable GetObjectDamageable();
            Vector3 Position();
        }
    }
}
