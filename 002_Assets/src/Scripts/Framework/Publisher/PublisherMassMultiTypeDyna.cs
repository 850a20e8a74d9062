/*
 * Keeps the same queued, non-recursive delivery as the fixed-key publisher but creates each event
 * type's PublisherMass<T> on the first Add for that key. RemoveKey drops a key together with its
 * subscribers, and a later Add creates a fresh list. Send for a key with no list does nothing and
 * queues nothing. Remove for an unknown key leaves the dictionary unchanged.
 */
using System.Collections.Generic;

namespace BriteVel
{
	/// <summary>
	/// 動態增加多事件分類的訂閱者系統
	/// </summary>
	/// <typeparam name="O"></typeparam>
	/// <typeparam name="T"></typeparam>
	public class PublisherMassMultiTypeDyna<O, T>
	{
		private bool onSend = false;
	    private Dictionary<O, PublisherMass<T>> containerDic = new Dictionary<O, PublisherMass<T>>();
		private Queue<EventDataContainer> eventDataQueue = new Queue<EventDataContainer>();

		#region Multi Subscriber
		/// <summary>
		/// 增加<要執行的Event, 要Call誰的Event, Call完要帶的參數>
		/// </summary>
		/// <param name="eventType"></param>
		/// <param name="subscriber"></param>
		/// <param name="eventID"></param>
		public void Add<E>(O eventType, ISubscriber<T, E> subscriber, E eventID)
		{
			PublisherMass<T> container;
			// The first Add for a key creates and stores its list; later Adds reuse it.
			if ( !containerDic.TryGetValue( eventType, out container ) ) {
				container = new PublisherMass<T>();
				containerDic.Add( eventType, container );
			}
			container.Add( subscriber, eventID );
		}

		/// <summary>
		/// 增加<要執行的Event, 要Call誰的Event>
		/// </summary>
		/// <param name="eventType"></param>
		/// <param name="subscriber"></param>
		public void Add(O eventType, ISubscriberDataOnly<T> subscriber)
		{
			PublisherMass<T> container;
			if ( !containerDic.TryGetValue( eventType, out container ) ) {
				container = new PublisherMass<T>();
				containerDic.Add( eventType, container );
			}
			container.Add( subscriber );
		}

		public void Remove( O eventType, object subscriber )
		{
			PublisherMass<T> container;
			// An unknown key gets a new list that is never stored, so the removal touches nothing
			// in the dictionary.
			if ( !containerDic.TryGetValue( eventType, out container ) ) {
				container = new PublisherMass<T>();
			}
			container.Remove( subscriber );
		}

		public void RemoveKey(O eventType)
		{
			// Removing a missing key is a no-op for Dictionary.Remove.
			containerDic.Remove(eventType);
		}

		public void Send(O eventType, T eventData)
		{
		    // An unknown key is dropped here, before the reentrancy check, so it is never queued.
		    if (containerDic.ContainsKey(eventType))
		    {
		        if (onSend)
		        {
					eventDataQueue.Enqueue(new EventDataContainer() { type = eventType, data = eventData });
		        }
		        else
		        {
		            onSend = true;

		            containerDic[eventType].Send(eventData);

					// Queued keys are indexed directly without the ContainsKey check, so each key
					// must still be present when its queued item is delivered.
					while (eventDataQueue.Count > 0) {
						var container = eventDataQueue.Dequeue();
						containerDic[container.type].Send(container.data);
					}

		            onSend = false;
		        }
		    }
		}

	    /// <summary>
		/// 移除容器中全部的訂閱者(所有的事件類型)
		/// </summary>
		public void Clear()
		{
			// Empties each list but keeps the keys, unlike RemoveKey.
			foreach ( var item in containerDic ) {
				item.Value.Clear();
			}
		}

		private struct EventDataContainer
		{
			public O type;
			public T data;
		}
		#endregion
	}
}
