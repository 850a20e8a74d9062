/*
 * Gives each PoolItem type T a set of pools keyed by Key. The nested PoolDictionary maps each key
 * to a PoolContainer: SetPrefab registers a template, Acquire returns an item to the pool of its
 * own key, and Fetch takes one out for a given key. Each closed PoolDictionary type keeps its own
 * static map and subscribes once to PoolManager, so ClearAll empties it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace BriteVel
{
	public abstract class PoolItemDictionary<O, T> : PoolItem where T : PoolItemDictionary<O, T>
	{
		public abstract O Key { get; protected set; }

		public sealed override void Acquire()
		{
			PoolDictionary<O, T>.Acquire(Key, this);
		}

		public static T Fetch(O type)
		{
			return Fetch(type, Vector3.zero, Quaternion.identity, Vector3.one);
		}

		public static T Fetch(O type, Vector3 position)
		{
			return Fetch(type, position, Quaternion.identity, Vector3.one);
		}

		public static T Fetch(O type, Vector3 position, Quaternion rotation)
		{
			return Fetch(type, position, rotation, Vector3.one);
		}

		public static T Fetch(O type, Vector3 position, Quaternion rotation, Vector3 scale)
		{
			return PoolDictionary<O, T>.Fetch(type, position, rotation, scale);
		}

		/// <summary>
		/// Copies Key onto the clone so that it goes back to the same pool as its source.
		/// </summary>
		public override PoolItem Clone()
		{
			PoolItemDictionary<O, T> poolItem = (PoolItemDictionary<O, T>)base.Clone();
			poolItem.Key = Key;
			return poolItem;
		}

		public static void Trim(O key, int size)
		{
			PoolDictionary<O, T>.Trim(key, size);
		}

		public static void TrimAll(int size)
		{
			PoolDictionary<O, T>.TrimAll(size);
		}

		protected sealed override void SetPrefabInternal()
		{
			PoolDictionary<O, T>.SetPrefab(Key, this);
		}

		protected static class PoolDictionary<K, E> where E : PoolItem
		{
			private class PoolManagerSubscriber : ISubscriberDataOnly<PoolManager.Command>
			{
				void ISubscriberDataOnly<PoolManager.Command>.Event(PoolManager.Command eventData)
				{
					switch (eventData)
					{
						case PoolManager.Command.ClearAll:
							// Clearing each container before the map is emptied lets every
							// template receive PoolDestroyed.
							foreach (KeyValuePair<K, PoolManager.PoolContainer<E>> pair in poolDic)
							{
								PoolManager.PoolContainer<E> poolContainer = pair.Value;
								poolContainer.Clear();
							}

							poolDic.Clear();

							break;
					}
				}
			}
			
			private static Dictionary<K, PoolManager.PoolContainer<E>> poolDic = new Dictionary<K, PoolManager.PoolContainer<E>>();

			/// <summary>
			/// Runs once for each closed generic type, on the first use of that type.
			/// </summary>
			static PoolDictionary()
			{				
				PoolManager.SubscribePool(new PoolManagerSubscriber());
			}

			public static void SetPrefab(K type, PoolItem poolItem)
			{
				PoolManager.PoolContainer<E> poolContainer;
				if (!poolDic.TryGetValue(type, out poolContainer))
				{
					poolContainer = new PoolManager.PoolContainer<E>();
					poolDic.Add(type, poolContainer);
				}

				poolContainer.SetPrefab(poolItem);
			}

			/// <summary>
			/// When the key has no pool yet, a container is made with this item as its template
			/// before the item is queued.
			/// </summary>
			public static void Acquire(K type, PoolItem poolItem)
			{
				PoolManager.PoolContainer<E> poolContainer;
				if (!poolDic.TryGetValue(type, out poolContainer))
				{
					poolContainer = new PoolManager.PoolContainer<E>();
					poolContainer.SetPrefab(poolItem);
					poolDic.Add(type, poolContainer);
				}

				poolContainer.Acquire(poolItem);
			}

			public static E Fetch(K type, Vector3 position, Quaternion rotation, Vector3 scale)
			{
				// The dictionary indexer throws when the key has no pool, so SetPrefab or Acquire
				// for that key must come first.
				return poolDic[type].Fetch(position, rotation, scale);
			}

			public static void Trim(K key, int size)
			{
				// An unknown key is ignored.
				if(poolDic.ContainsKey(key))
				{
					poolDic[key].Trim(size);
				}
			}

			public static void TrimAll(int size)
			{
				foreach (KeyValuePair<K, PoolManager.PoolContainer<E>> pair in poolDic)
				{
					pair.Value.Trim(size);
				}
			}
		}
	}
}
