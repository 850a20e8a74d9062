/*
 * A generic publish-subscribe core. Publisher defines mediators that adapt two subscriber shapes,
 * with or without an event ID, to one Send call. PublisherMass stores one mediator per subscriber
 * object and broadcasts each event to all of them. A Send made while a broadcast is running is
 * queued and delivered by the outer call in order. A Remove made during a broadcast also marks the
 * subscriber, so the loop still running skips it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BriteVel
{

    public abstract class Publisher
    {
        /// <summary>
        /// Lets a single collection hold both subscriber kinds behind one Send(L) method.
        /// </summary>
        protected interface ISubscriberMediator<L>
        {
            void Send(L eventData);
        }

        /// <summary>
        /// Stores the event ID given at subscription and hands it back with every event delivered
        /// to that subscriber.
        /// </summary>
        protected struct SubscriberMediator<L, E> : ISubscriberMediator<L>
        {
            ISubscriber<L, E> subscriber;
            E eventID;

            public SubscriberMediator(ISubscriber<L, E> subscriber, E eventID)
            {
                this.subscriber = subscriber;
                this.eventID = eventID;
            }
            public void Send(L eventData)
            {
                subscriber.Event(eventData, eventID);
            }
        }

        protected struct SubscriberMediatorDataOnly<L> : ISubscriberMediator<L>
        {
            ISubscriberDataOnly<L> subscriber;

            public SubscriberMediatorDataOnly(ISubscriberDataOnly<L> subscriber)
            {
                this.subscriber = subscriber;
            }

            public void Send(L eventData)
            {
                subscriber.Event(eventData);
            }

        }
    }

    public class PublisherMass<T> : Publisher
    {

        /// <summary>
        /// Keyed by the subscriber object itself, so each subscriber appears at most once.
        /// SendToSubscribers reads Keys and Values as parallel arrays.
        /// </summary>
        DictionaryCached<object, ISubscriberMediator<T>> subscriberCollection;
        HashSet<object> removedSubscriberSet;
        /// <summary>
        /// True while Send is delivering. Nested Send calls and removals check it.
        /// </summary>
        bool onSend;
        Queue<T> eventQueue;

        public PublisherMass()
        {
            subscriberCollection = new DictionaryCached<object, ISubscriberMediator<T>>();
            removedSubscriberSet = new HashSet<object>();
            eventQueue = new Queue<T>();
        }

        public int Count
        {
            get
            {
                return subscriberCollection.Keys.Length;
            }
        }

        public void Add<E>(ISubscriber<T, E> subscriber, E eventID)
        {
            // A second Add for the same subscriber is ignored and keeps the first eventID.
            if (!subscriberCollection.ContainsKey(subscriber))
            {
                subscriberCollection.Add(subscriber, new SubscriberMediator<T, E>(subscriber, eventID));
            }

        }

        public void Add(ISubscriberDataOnly<T> subscriber)
        {
            if (!subscriberCollection.ContainsKey(subscriber))
            {
                subscriberCollection.Add(subscriber, new SubscriberMediatorDataOnly<T>(subscriber));
            }
        }


        public void Remove(object eventSubscriber)
        {
            subscriberCollection.Remove(eventSubscriber);

            // During a broadcast the subscriber is also recorded, so the in-progress
            // SendToSubscribers loop skips it. The set is cleared when that pass ends.
            if (onSend)
            {
                removedSubscriberSet.Add(eventSubscriber);
            }

        }


        public virtual void Send(T eventData)
        {
            // Example: while subscribers handle event A, one of them sends B. B is queued here and
            // reaches every subscriber only after A has finished.
            if (onSend)
            {
                eventQueue.Enqueue(eventData);
                return;
            }

            onSend = true;

            SendToSubscribers(eventData);
            while (eventQueue.Count > 0)
            {
                // Events enqueued while the queue drains are also delivered before onSend is
                // reset.
                SendToSubscribers(eventData = eventQueue.Dequeue());

            }

            onSend = false;
        }

        public void Clear()
        {
            subscriberCollection.Clear();
        }

        void SendToSubscribers(T eventData)
        {
            bool nullable = false;
            var keys = subscriberCollection.Keys;
            var values = subscriberCollection.Values;

            for (int i = 0, imax = keys.Length; i < imax; i++)
            {
                // Null keys and subscribers removed during this pass are skipped. Either case
                // flags the collection for compaction.
                if (keys[i] != null && !removedSubscriberSet.Contains(keys[i]))
                {
                    values[i].Send(eventData);

                }
                else
                {
                    nullable = true;
                }
            }
            removedSubscriberSet.Clear();

            if (nullable)
            {
                // Nulls are compacted once after the pass instead of while iterating the arrays.
                subscriberCollection.RemoveNulls();
            }
        }
    }
}
