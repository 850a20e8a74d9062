/*
 * Pairs one subscriber with a set of accepted event types, and Send forwards data only when its
 * type is in the set. Each Add adds types to the set cumulatively but replaces the subscriber, so
 * types added earlier now reach the newest subscriber. Removing the last type clears the
 * subscriber as well.
 */
using System;
using System.Collections.Generic;

namespace BriteVel
{
	/// <summary>
	/// 特別類別，可一次針對多種Event Type發送事件
	/// </summary>
	public class PublisherSingleMultiType<O, T> : Publisher
	{
		private ISubscriberMediator<T> subscriber;

		/// <summary>
		/// Event types that Send accepts; HashSet ignores duplicate adds.
		/// </summary>
		private HashSet<O> container = new HashSet<O>();

		public PublisherSingleMultiType()
		{
		}

		#region Subscriber
		/// <summary>
		/// 增加<要執行的Event, 要Call誰的Event, Call完要帶的參數>
		/// </summary>
		/// <param name="eventType"></param>
		/// <param name="subscriber"></param>
		/// <param name="eventID"></param>
		public void Add<E>(O eventType, ISubscriber<T, E> subscriber, E eventID)
		{
			container.Add( eventType );
		    this.subscriber = new SubscriberMediator<T, E>(subscriber, eventID);
		}

		/// <summary>
		/// Every type in the array is added, and the single subscriber is replaced once after the
		/// loop.
		/// </summary>
		public void Add<E>(O[] eventType, ISubscriber<T, E> subscriber, E eventID)
		{
		    for (int i = 0, count = eventType.Length; i < count; i++)
		    {
		        container.Add(eventType[i]);
		    }
		    this.subscriber = new SubscriberMediator<T, E>(subscriber, eventID);
		}

		/// <summary>
		/// 送出資料給訂閱者
		/// </summary>
		/// <param name="eventData"></param>
		public void Send(O eventType, T eventData)
		{
			// Example: after Add(A, s, id), Send(B, d) is ignored and Send(A, d) reaches s.
			if ( subscriber != null && container.Contains( eventType ) ) {
				subscriber.Send( eventData );
			}
		}
		#endregion

		#region Event
		/// <summary>
		/// 移除ContainerType中的類型
		/// 如果類型沒了，則清空全部的事件
		/// </summary>
		/// <param name="eventType"></param>
		public void Remove(O eventType)
		{
			container.Remove( eventType );
            // With no types left Send could never deliver, so the subscriber is released too.
            if ( container.Count == 0 ) {
                Clear();
            }
		}

		/// <summary>
		/// 清除容器內訂閱者資料
		/// </summary>
		
		public void Clear()
		{
			container.Clear();
			subscriber = null;
		}

		#endregion
	}
}
