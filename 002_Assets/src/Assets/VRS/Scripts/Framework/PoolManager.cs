/*
 * Creates pooled objects over several frames and keeps the idle copies. InstantiateAll queues
 * Instantiators and enables a MonoProxy whose events call UpdateQueue, which advances the head
 * Instantiator and disables the proxy once the queue is empty. Each Instantiator registers a
 * template for each prefab, clones BufferSize copies within a 33 ms budget per call, and parks
 * them through Acquire. When all are made, it sends PoolReady to each copy and publishes a result.
 * PoolContainer holds one template and a queue of inactive items, handed out by Fetch and taken
 * back by Acquire.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace BriteVel
{
	public static class PoolManager
	{
		public enum Command
		{
			ClearAll
		}

		public struct InstantiateResult
		{
			public InstantiateResult(bool error, string message)
			{
				this.error = error;
				this.message = message;
			}
			public bool error { get; private set; }
			public string message { get; private set; }
		}

		private class MonoProxyListener : IMonoProxyListener
		{
			void IMonoProxyListener.ProxyEvent(MonoEvent monoEvent)
			{
				PoolManager.UpdateQueue();
			}
		}

		private class Instantiator
		{
			public PoolItem[] poolItems;
			private PoolItem referencePrefab;
			private List<PoolItem> instanceList = new List<PoolItem>();
			private int indexPrefabOffset;
			private int indexBufferOffset;
			private PublisherSingle<InstantiateResult> publisher = new PublisherSingle<InstantiateResult>();

			public void LoadAll<T, E>(string path, ISubscriber<InstantiateResult, E> subscriber, E eventId) where T : PoolItem
			{
				publisher.Add(subscriber, eventId);
				poolItems = Resources.LoadAll<T>(path);
			}

			public void InstantiatePrefab<E>(PoolItem[] prefabArray, ISubscriber<InstantiateResult, E> subscriber, E eventId)
			{
				publisher.Add(subscriber, eventId);
				poolItems = prefabArray;
			}

			public void InstantiatePrefab(PoolItem[] prefabArray)
			{
				poolItems = prefabArray;

				// Loops until Update reports completion, ignoring the frame budget, so this
				// returns in the same frame; this Instantiator is never queued.
				while (!Update()) { }
			}

			/// <summary>
			/// Returns false when the budget runs out and true once everything is built and the
			/// result is published.
			/// </summary>
			public bool Update()
			{
				Stopwatch stopWatch = Stopwatch.StartNew();
				stopWatch.Start();

				for (int i = indexPrefabOffset; i < poolItems.Length; i++)
				{
					PoolItem poolItem = poolItems[i];

					// A null reference marks the start of a new prefab; an asset is cloned and
					// activated first, and SetPrefab registers the result as the template of its
					// pool.
					if (referencePrefab == null)
					{
						if (poolItem.IsPrefab)
						{
							poolItem = poolItem.Clone();
							poolItem.gameObject.SetActive(true);
						}

						referencePrefab = poolItem;
						referencePrefab.SetPrefab();
					}

					for (int j = indexBufferOffset, bufferSize = poolItem.BufferSize; j < bufferSize; j++)
					{
						PoolItem item = referencePrefab.Clone();
						item.gameObject.SetActive(true);
						item.IPoolEvent(PoolEvent.Awake);
						item.IPoolEvent(PoolEvent.Start);
						item.Acquire();
						instanceList.Add(item);

						// The check follows a clone, so each call makes at least one item.
						// Example: with BufferSize 10 and the budget spent at j = 3, the next call
						// resumes at j = 4 of the same prefab with the same reference.
						if (stopWatch.ElapsedMilliseconds > 33)
						{
							indexPrefabOffset = i;
							indexBufferOffset = j + 1;
							return false;
						}
					}

					indexBufferOffset = 0;
					referencePrefab = null;
				}

				// PoolReady reaches the instances only after every prefab of this Instantiator is
				// done.
				for (int i = 0, j = instanceList.Count; i < j; i++)
				{
					instanceList[i].IPoolEvent(PoolEvent.PoolReady);
				}

				instanceList.Clear();
				instanceList = null;
				poolItems = null;
				referencePrefab = null;

				publisher.Send(new InstantiateResult(false, null));

				return true;
			}
		}

		public class PoolContainer<T> where T : PoolItem
		{
			private PoolItem prefab;
			private Queue<T> pool = new Queue<T>();

			public void SetPrefab(PoolItem poolItem)
			{
				// An asset is cloned so the template is a scene object; an item that is not an
				// asset is used as it is.
				if (poolItem.IsPrefab)
					prefab = poolItem.Clone();
				else
					prefab = poolItem;

				prefab.IPoolEvent(PoolEvent.Prefab);
				prefab.selfTransform.parent = poolContainer;
				prefab.gameObject.SetActive(false);
			}

			public void Acquire(PoolItem poolItem)
			{
				// An item already Deactivated is skipped, so it is never queued twice, and an
				// Activated one gets Deactivated first. Other states, such as Start on a fresh
				// clone, go straight into the queue.
				switch (poolItem.lastEvent)
				{
					case PoolEvent.Deactivated:
						return;
					case PoolEvent.Activated:
						poolItem.IPoolEvent(PoolEvent.Deactivated);
						break;
				}

				poolItem.gameObject.SetActive(false);
				poolItem.selfTransform.parent = poolContainer;
				pool.Enqueue((T)poolItem);
			}

			public T Fetch(Vector3 position, Quaternion rotation, Vector3 scale)
			{
				T poolItem;

				// An empty queue is not an error: a new clone is made from the template.
				if (pool.Count == 0)
				{
					poolItem = DuplicateItem();
				}
				else
				{
					poolItem = pool.Dequeue();
					poolItem.gameObject.SetActive(true);
				}

				// Detached from the pool container to the scene root before its transform is set.
				poolItem.selfTransform.parent = null;
				poolItem.selfTransform.position = position;
				poolItem.selfTransform.rotation = rotation;
				poolItem.selfTransform.localScale = scale;

				poolItem.IPoolEvent(PoolEvent.Activated);

				return poolItem;
			}

			/// <summary>
			/// Gives a clone made on demand the same Awake, Start, PoolReady sequence that buffered
			/// clones get.
			/// </summary>
			private T DuplicateItem()
			{
				T poolItem = (T)prefab.Clone();
				poolItem.gameObject.SetActive(true);
				poolItem.IPoolEvent(PoolEvent.Awake);
				poolItem.IPoolEvent(PoolEvent.Start);
				poolItem.IPoolEvent(PoolEvent.PoolReady);

				return poolItem;
			}

			public void Trim(int size)
			{
				// Destroys idle items from the front of the queue until at most size remain; items
				// handed out are not touched.
				while (pool.Count > size)
					GameObject.Destroy(pool.Dequeue().gameObject);
			}

			public void Clear()
			{
				// Drops the queued references without destroying their objects.
				pool.Clear();

				if (prefab != null)
				{
					prefab.IPoolEvent(PoolEvent.PoolDestroyed);
				}
				prefab = null;
			}
		}

		private static MonoProxy poolMonoProxy;
		private static PublisherMass<Command> publisher = new PublisherMass<Command>();
		private static Queue<Instantiator> instanceatorQueue = new Queue<Instantiator>();
		private static Transform poolContainer;

		public static void SubscribePool(ISubscriberDataOnly<Command> subscriber)
		{
			publisher.Add(subscriber);
		}

		public static void UnSubscribePool(object subscriber)
		{
			publisher.Remove(subscriber);
		}

		public static void ClearAll()
		{
			publisher.Send(Command.ClearAll);
		}

		/// <summary>
		/// Предварительное создание карты не требуется.
		/// <para>По пути <see name="Resources/{path}" /> должны лежать объекты, производные от MonoBehaviour с реалезованным классом PoolItem</para>
		/// 
		/// Использование объекта <see cref="MonoProxy">MonoProxy</see> и репликация в течении нескольких кадров не помешают приложению обрабатывать события пользовательского ввода, рисовать и выполнять другие системные задачи.
		/// </summary>
		/// <param name="path">Путь к папке ресурсов</param>
		public static void InstantiateAll<T, E>(string[] path, ISubscriber<InstantiateResult, E> subscriber, E eventId) where T : PoolItem
		{
			BuildPoolContainer();

			for (int i = 0, pathArrayLength = path.Length; i < pathArrayLength; i++)
			{
				Instantiator instance = new Instantiator();
				instance.LoadAll<T, E>(path[i], subscriber, eventId);
				instanceatorQueue.Enqueue(instance);
			}
		}

		public static void InstantiateAll<E>(PoolItem[] prefabArray, ISubscriber<InstantiateResult, E> subscriber, E eventId)
		{
			BuildPoolContainer();

			Instantiator instance = new Instantiator();
			instance.InstantiatePrefab(prefabArray, subscriber, eventId);
			instanceatorQueue.Enqueue(instance);
		}

		/// <summary>
		/// Синхронная версия InstantiateAll. Возвращает когда все объекты созданы.
		/// </summary>
		public static void InstantiateAll(PoolItem[] prefabArray)
		{
			BuildPoolContainer();

			Instantiator instance = new Instantiator();
			instance.InstantiatePrefab(prefabArray);
		}

		private static void BuildPoolContainer()
		{
			// Unity's null check also treats a destroyed proxy as null, so the proxy is rebuilt
			// then.
			if (poolContainer == null)
			{
				poolMonoProxy = MonoProxy.Build<MonoProxyUpdate>(new MonoProxyListener());
				poolMonoProxy.gameObject.name = typeof(PoolManager).ToString();
				poolContainer = poolMonoProxy.transform;				
			}
			// Enabled again on every call because UpdateQueue switches it off when the queue runs
			// dry.
			poolMonoProxy.enabled = true;
		}
		
		private static void UpdateQueue()
		{
			if (instanceatorQueue.Count > 0)
			{
				Instantiator instance = instanceatorQueue.Peek();
				// Only the head runs per event, so Instantiators finish in the order they were
				// queued.
				if (instance.Update())
				{
					instanceatorQueue.Dequeue();
				}
			}
			else
			{
				poolMonoProxy.enabled = false;
			}
		}
	}
}
