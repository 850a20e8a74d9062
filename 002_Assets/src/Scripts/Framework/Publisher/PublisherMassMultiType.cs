/*
 * Routes data of type T to subscriber lists keyed by an event type O, with one PublisherMass<T>
 * per key created in the constructor from the given array. Add and Remove act on one key's list,
 * or on every list for the all-keys Add. Send delivers to one key's list, and any Send made while
 * a delivery is running is queued and delivered afterwards in arrival order by the outermost call.
 * Keys are fixed after construction, so using a key that was not in the array throws
 * KeyNotFoundException from the dictionary indexer.
 */
using System.Collections.Generic;

namespace BriteVel
{
    /// <summary>
    /// 所有這個類別相關的訂閱者，都具有 IDectionaryPublisherHandler 的介面，提供資料收發功能。
    /// 發布者需要 IDectionaryPublisherHandler.GetData 來獲得訂閱者的註冊ID。
    /// </summary>
    /// <typeparam name="O"></typeparam>
    /// <typeparam name="T"></typeparam>
    public class PublisherMassMultiType<O, T>
	{
		private Dictionary<O, PublisherMass<T>> containerDic;

		public PublisherMassMultiType( O[] eventType )
		{
			containerDic = new Dictionary<O, PublisherMass<T>>();
			eventDataQueue = new Queue<EventDataContainer>();
			for ( int i = 0, count = eventType.Length; i < count; i++ ) {
				// Dictionary.Add throws ArgumentException if the array holds the same key twice.
				containerDic.Add( eventType[ i ], new PublisherMass<T>() );
			}
		}

		#region Multi Subscriber
		/// <summary>
		/// 增加<要執行的Event, 要Call誰的Event, Call完要帶的參數>
		/// </summary>
		/// <param name="eventType"></param>
		/// <param name="subscriber"></param>
		/// <param name="eventID"></param>
		public void Add<E>( O eventType, ISubscriber<T, E> subscriber, E eventID )
		{
			containerDic[eventType].Add( subscriber, eventID );
		}

		/// <summary>
		/// 增加<要執行的Event, 要Call誰的Event>
		/// </summary>
		/// <param name="eventType"></param>
		/// <param name="subscriber"></param>
		public void Add( O eventType, ISubscriberDataOnly<T> subscriber )
		{
			containerDic[eventType].Add( subscriber );
		}

		/// <summary>
		/// 增加<所有的Event, 要Call誰的Event>
		/// </summary>
		/// <param name="subscriber"></param>
		public void Add(ISubscriberDataOnly<T> subscriber)
		{
			// Registers the subscriber under every key given to the constructor.
			foreach ( var item in containerDic ) {
				item.Value.Add( subscriber );
			}
		}

		public void Remove( O eventType, object subscriber )
		{
			containerDic[eventType].Remove( subscriber );
		}

		/// <summary>
		/// True while an outer Send is delivering, which makes nested Sends queue instead of
		/// recursing.
		/// </summary>
		bool onSend;
		Queue<EventDataContainer> eventDataQueue;

		public void Send( O eventType, T eventData )
		{
			// Example: a subscriber of A calls Send(B) during A's delivery; B is queued and
			// delivered by the loop below once A's list finishes.
			if ( onSend ) {
				eventDataQueue.Enqueue( new EventDataContainer { type = eventType, data = eventData } );
			} else {
				onSend = true;

				containerDic[eventType].Send( eventData );

				while ( eventDataQueue.Count > 0 ) {
					var container = eventDataQueue.Dequeue();
					containerDic[container.type].Send( container.data );
				}

				onSend = false;
			}
		}

		/// <summary>
		/// 移除容器中全部的訂閱者(所有的事件類型)
		/// </summary>
		public void Clear()
		{
			// Empties each list but keeps every key, so Add and Send still work afterwards.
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
