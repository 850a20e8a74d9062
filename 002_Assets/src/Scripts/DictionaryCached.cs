/*
 * Wraps a dictionary or sorted list and serves its keys and values as cached arrays. Each array is
 * rebuilt only when read after a change. Every mutating member clears both caches. Keys and Values
 * hand out the cached array itself, while the Shtamp methods return copies that stay unchanged
 * when the collection changes later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BriteVel
{
    public class DictionaryCached<K, V> : KeyValueCollectionCached<Dictionary<K, V>, K, V>
    {

    }
    public class SortedListCached<K, V> : KeyValueCollectionCached<SortedList<K, V>, K, V>
    { }


    public class KeyValueCollectionCached<T,K,V>
                                            where T : IDictionary<K, V>, new()
    {
        /// <summary>
        /// Cached arrays, null when stale and filled on the next read of Keys or Values.
        /// </summary>
        K[] keys;
        V[] values;

        IDictionary<K, V> dic;

        protected KeyValueCollectionCached()
        {
            dic = new T();
        } 

        public int Count
        {
            get
            {
                return dic.Count;
            }
        }

        /// <summary>
        /// Copies the keys only when the cache is null. Callers share the returned array, so
        /// writing into it changes what later reads see until the next mutation.
        /// </summary>
        public K[] Keys
        {
            get
            {
                if(keys == null)
                {
                    keys = new K[dic.Count];
                    dic.Keys.CopyTo(keys, 0);
                }
                return keys; 
            }
        }
        public V[] Values
        {
            get
            {
                if (values == null)
                {
                    values = new V[dic.Count];
                    dic.Values.CopyTo(values, 0);
                }
                return values;
            }
        }

        public V this[K key]
        {
            get
            {
                return dic[key];
            }
            set
            {
                dic[key] = value;
                MarkAsDirtyKeyValue();
            }
        }

        public bool IsEmpty
        {
            get
            {
                return dic.Count == 0;
            }
        }

        /// <summary>
        /// Unlike Dictionary.Add, an existing key is overwritten through Set instead of throwing.
        /// </summary>
        public void Add(K key, V value)
        {

            if (!dic.ContainsKey(key))
            {
                dic.Add(key, value);
                MarkAsDirtyKeyValue();
            }
            else
            {
                Set(key, value);
            }


        }

        public void Set(K key, V value)
        {

            if (dic.ContainsKey(key))
            {
                dic[key] = value;
            }
            else
            {
                dic.Add(key, value);
            }
            MarkAsDirtyKeyValue();
        }

        public V GetValue(K key)
        {
            return dic[key];
        }

        public bool TryGetValue(K key, out V value)
        {
            return dic.TryGetValue(key, out value);
        }

        public bool ContainsKey(K key)
        {
            return dic.ContainsKey(key);
        }

        /// <summary>
        /// The caches are cleared only when a key was actually removed.
        /// </summary>
        public void Remove(K key)
        {
            if (dic.Remove(key))
            {
                MarkAsDirtyKeyValue();
            }
        }

        /// <summary>
        /// A copy, so the caller may keep or modify it without touching the cache.
        /// </summary>
        public V[] ShtampValues()
        {
            return (V[])Values.Clone();
        }

        public K[] ShtampKeys()
        {
            return (K[])Keys.Clone();
        }

        public void Clear()
        {
            dic.Clear();
            MarkAsDirtyKeyValue();
        }

        // Drops the entries whose key is a destroyed engine object.
        public void RemoveNulls()
        {
            // Loops over a copy of the keys because Remove clears the cache during the loop. The
            // conversion to bool is false for a destroyed engine object even though the reference
            // is not null.
            foreach (K key in ShtampKeys())
            {
                if (key is Object && !(key as Object))
                {
                    Remove(key);
                }
            }
        }

        void MarkAsDirtyKeyValue()
        {
            MarkAsDirtyKey();
            MarkAsDirtyValue();
        }

        void MarkAsDirtyKey()
        {
            keys = null;
        }
        void MarkAsDirtyValue()
        {
            values = null;
        }
    }
}
