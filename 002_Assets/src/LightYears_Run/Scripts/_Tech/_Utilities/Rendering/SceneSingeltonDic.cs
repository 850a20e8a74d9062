/*
 * Registers each object in a static dictionary under its Key, one dictionary per pair of T and K.
 * It raises FirstCreated when the count reaches one and LastDestryed when the count drops to zero.
 */
namespace BriteVel
{
	using UnityEngine;
	using System.Collections.Generic;


	/// <summary>
	/// 作为有生命周期约定的单件
	/// </summary>
	public abstract class SceneSingeltonDic<T, K> : MonoCached where T : SceneSingeltonDic<T, K>
	{
		protected abstract K Key { get; }


		protected enum SingleEvent
		{
			FirstCreated,
			LastDestryed
		}


		static Dictionary<K, T> dic = new Dictionary<K, T>();


		protected override void Awake()
		{
			base.Awake();
			// Key must be ready at Awake and unchanged until OnDestroy; a repeated key throws.
			dic.Add(Key, this as T);
			if (dic.Count == 1)
			{
				SingletonEvent(SingleEvent.FirstCreated);
			}
		}


		protected static T Get(K key)
		{
			return dic[key];
		}


		protected virtual void OnDestroy()
		{
			dic.Remove(Key);
			if (dic.Count <= 0)
			{
				SingletonEvent(SingleEvent.LastDestryed);
			}
		}


		protected virtual void SingletonEvent(SingleEvent singletonEvent)
		{}
	}
}
