/*
 * Base for pooled battle objects that lets other code subscribe to a single object's pool events
 * and sets the object's conflict layer.
 */
using BriteVel;
using UnityEngine;
using static Battle.Field;
using static Movement;
using System;

namespace Battle
{
    public abstract class Object : PoolItemComponent
    {
        private PublisherMass<PoolEvent> poolEventDic = new PublisherMass<PoolEvent>();

        //-------------------------------------------------------------------
        public void SubscriberPoolAdd(ISubscriberDataOnly<PoolEvent> subscriber)
        {
            poolEventDic.Add(subscriber);
        }

        public void SubscriberPoolAdd<E>(ISubscriber<PoolEvent, E> subscriber, E eventId)
        {
            poolEventDic.Add<E>(subscriber, eventId);
        }

        public void SubscriberPoolRemove(object subscriber)
        {
            poolEventDic.Remove(subscriber);
        }

        public virtual void SetConflictSide(int conflictLayer)
        {
            gameObject.layer = conflictLayer;
        }


        //-------------------------------------------------------------------
        public override void IPoolEvent(PoolEvent poolEvent)
        {
            // Subscribers also receive Deactivated, then are cleared, so anyone still interested
            // must subscribe again after the next activation.
            poolEventDic.Send(poolEvent);

            switch (poolEvent)
            {
                case PoolEvent.Deactivated:
                    {
                        poolEventDic.Clear();
                        break;
                    }
            }
        }
    }
}
