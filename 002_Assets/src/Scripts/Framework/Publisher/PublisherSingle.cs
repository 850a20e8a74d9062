/*
 * Holds at most one subscriber, wrapped in a mediator, and each Add replaces the previous one.
 * Send forwards to it when one is set. SendAndClear detaches it before delivering, so a subscriber
 * that registers again inside its own callback stays registered.
 */
namespace BriteVel
{
	/// <summary>
	/// 單一訂閱者類別
	/// </summary>
	public class PublisherSingle<T> : Publisher
	{
		private ISubscriberMediator<T> subscriber;

		public PublisherSingle()
		{
		}

		#region Subscriber
		public void Add<E>( ISubscriber<T, E> subscriber, E eventID )
		{
			// Overwrites any earlier subscriber; there is never more than one.
			this.subscriber = new SubscriberMediator<T, E>( subscriber, eventID );
		}

		public void Add( ISubscriberDataOnly<T> subscriber )
		{
			this.subscriber = new SubscriberMediatorDataOnly<T>( subscriber );
		}

		/// <summary>
		/// 送出資料給訂閱者，如果有訂閱者認領
		/// </summary>
		
		public virtual void Send( T eventData )
		{
			if ( subscriber != null ) {
				subscriber.Send( eventData );
			}
		}

		/// <summary>
		/// 送出資料給訂閱者並且，清空訂閱者
		/// </summary>
		/// <param name="eventData"></param>
		public void SendAndClear( T eventData )
		{
			if ( subscriber != null ) {
                ISubscriberMediator<T> temp = subscriber;
                // Clearing before sending lets the callback call Add without that registration
                // being wiped afterwards.
                Clear();
				temp.Send( eventData );
			}
		}

		/// <summary>
		/// 清空訂閱者
		/// </summary>
		public void Remove()
		{
			// Same effect as Clear.
			subscriber = null;
		}

		
		#endregion

		#region Event
		/// <summary>
		/// 清除容器內訂閱者資料
		/// </summary>
		
		public void Clear()
		{
			subscriber = null;
		}

		#endregion
	}
}
