/*
 * Wraps a HashSet with an array snapshot built lazily: Cache copies the set on first read, and
 * every Add or Remove discards it, even when the set did not change. StampArray hands out a copy
 * that the caller may alter without touching the shared snapshot.
 */
using System.Collections.Generic;


namespace BriteVel
{
	public class HashSetCached<T>
	{
		HashSet<T> hashSet = new HashSet<T>();
		T[] cache;

		public T[] Cache
		{
			get
			{
				if (cache == null)
				{
					cache = new T[hashSet.Count];
					hashSet.CopyTo(cache);
				}

				return cache;
			}
		}

		public int Count
		{
			get
			{
				return hashSet.Count;
			}
		}

		public void Add(T obj)
		{
			hashSet.Add(obj);
			cache = null;
		}

		public void Add(T[] obj)
		{
			for (int i = 0, length = obj.Length; i < length; i++)
				hashSet.Add(obj[i]);

			cache = null;
		}

		public void Remove(T obj)
		{
			hashSet.Remove(obj);
			cache = null;
		}

		public void Remove(T[] obj)
		{
			for (int i = 0, length = obj.Length; i < length; i++)
				hashSet.Remove(obj[i]);

			cache = null;
		}

		public T[] StampArray()
		{
			return (T[])Cache.Clone();
		}

		public bool Contains(T obj)
		{
			return hashSet.Contains(obj);
		}
	}
}
