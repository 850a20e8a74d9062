/*
 * Adapts an Action<T> delegate to ISubscriberDataOnly<T>, invoking it with each event's data.
 */
using System;
using UnityEngine;

namespace BriteVel
{
	/// <summary>
	/// 此類別純粹只收聽資訊，不會傳遞
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class SubscriberAction<T> : ISubscriberDataOnly<T>
	{
		private Action<T> callback;

		public SubscriberAction(Action<T> callback)
		{
			this.callback = callback;
		}

		/// <summary>
		/// Explicit implementation, callable only through the interface.
		/// </summary>
		void ISubscriberDataOnly<T>.Event( T eventData )
		{
			callback.Invoke( eventData );
		}
	}
}
