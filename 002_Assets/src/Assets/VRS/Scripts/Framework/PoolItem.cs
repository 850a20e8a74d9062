/*
 * Defines the pooled object base class and the child components that follow its lifecycle.
 * IPoolEvent stores each event as lastEvent, runs the subclass handler, then forwards the event to
 * every collected PoolItemComponent. The component list is gathered when the Prefab event arrives
 * and can be edited afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace BriteVel
{
	public abstract class PoolItemComponent : MonoCached, IPoolItem
	{
		public abstract void IPoolEvent(PoolEvent poolEvent);
	}

	public abstract class PoolItem : MonoCachedGeneric<PoolItem>, IPoolItem
	{
		public PoolEvent lastEvent { get; private set; }
		public int BufferSize { get { return bufferSize; } }
		public bool IsPrefab { get { return isPrefab; } }

		[SerializeField]
		protected int bufferSize;
		/// <summary>
		/// Stays true only on objects whose Awake never ran, such as assets; Awake clears it, so
		/// live instances and clones read false.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		bool isPrefab = true;
		[HideInInspector]
		[SerializeField]
		PoolItemComponent[] poolItemCompArray;

		public abstract void Acquire();
		protected abstract void PoolEventInternal(PoolEvent poolEvent);
		protected abstract void SetPrefabInternal();

		public void IPoolEvent(PoolEvent poolEvent)
		{
			lastEvent = poolEvent;

			if (poolEvent == PoolEvent.Prefab)
			{
				// Includes inactive children, and is kept in a serialized field.
				poolItemCompArray = gameObject.GetComponentsInChildren<PoolItemComponent>(true);
			}

			PoolEventInternal(poolEvent);

			for (int i = 0, j = poolItemCompArray.Length; i < j; i++)
				poolItemCompArray[i].IPoolEvent(poolEvent);
		}

		public void SetPrefab()
		{
			SetPrefabInternal();
		}

		public void AddPoolComponent(PoolItemComponent poolItemComponent)
		{
			Array.Resize(ref poolItemCompArray, poolItemCompArray.Length + 1);
			poolItemCompArray[poolItemCompArray.Length - 1] = poolItemComponent;
		}

		public void RemovePoolComponent(PoolItemComponent poolItemComponent)
		{
			// Rebuilding through a HashSet also drops duplicates and may change the order of the
			// remaining components.
			HashSet<PoolItemComponent> component = new HashSet<PoolItemComponent>(poolItemCompArray);
			component.Remove(poolItemComponent);
			poolItemCompArray = new PoolItemComponent[component.Count];
			component.CopyTo(poolItemCompArray);
		}

		protected sealed override void Awake()
		{
			base.Awake();

			isPrefab = false;
			lastEvent = PoolEvent.NONE;
		}
	}
}
