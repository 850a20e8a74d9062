/*
 * Gives each pooled item type T its own static pool by routing static and instance calls into a
 * nested generic class whose static fields are separate for every closed type. The Fetch overloads
 * fill in defaults, while Acquire and SetPrefabInternal pass the instance to the container for T.
 * The pool also listens to PoolManager and empties itself on a clear-all command.
 */
using UnityEngine;

namespace BriteVel
{
	public abstract class PoolItemList<T> : PoolItem where T : PoolItem
	{
		/// <summary>
		/// Defaults to origin, identity rotation and unit scale; every overload funnels into the
		/// four-argument Fetch.
		/// </summary>
		public static T Fetch()
		{
			return Fetch(Vector3.zero, Quaternion.identity, Vector3.one);
		}

		public static T Fetch(Vector3 position)
		{
			return Fetch(position, Quaternion.identity, Vector3.one);
		}

		public static T Fetch(Vector3 position, Quaternion rotation)
		{
			return Fetch(position, rotation, Vector3.one);
		}

		public static T Fetch(Vector3 position, Quaternion rotation, Vector3 scale)
		{
			return PoolList<T>.Fetch(position, rotation, scale);
		}

		public sealed override void Acquire()
		{
			PoolList<T>.Acquire(this);
		}

		public static void Trim(int size)
		{
			PoolList<T>.Trim(size);
		}

		protected sealed override void SetPrefabInternal()
		{
			PoolList<T>.SetPrefab(this);
		}

		/// <summary>
		/// Each closed PoolList&lt;T&gt; holds its own static container, so pools of different T
		/// never share items.
		/// </summary>
		private static class PoolList<E> where E : PoolItem
		{
			private class PoolManagerSubscriber : ISubscriberDataOnly<PoolManager.Command>
			{
				/// <summary>
				/// Only ClearAll is acted on; other commands are ignored.
				/// </summary>
				void ISubscriberDataOnly<PoolManager.Command>.Event(PoolManager.Command eventData)
				{
					switch (eventData)
					{
						case PoolManager.Command.ClearAll:
							poolContainer.Clear();

							break;
					}
				}
			}

			private static PoolManager.PoolContainer<E> poolContainer;

			/// <summary>
			/// Runs once per E before first use, so the container exists and is subscribed before
			/// any call reaches it.
			/// </summary>
			static PoolList()
			{
				poolContainer = new PoolManager.PoolContainer<E>();
				PoolManager.SubscribePool(new PoolManagerSubscriber());
			}

			public static void SetPrefab(PoolItem poolItem)
			{
				Debug.Log(poolItem.name);
				poolContainer.SetPrefab(poolItem);
			}

			public static void Acquire(PoolItem poolItem)
			{
				poolContainer.Acquire(poolItem);
			}

			public static E Fetch(Vector3 position, Quaternion rotation, Vector3 scale)
			{
				return poolContainer.Fetch(position, rotation, scale);
			}

			public static void Trim(int size)
			{
				poolContainer.Trim(size);
			}
		}
	}
}
