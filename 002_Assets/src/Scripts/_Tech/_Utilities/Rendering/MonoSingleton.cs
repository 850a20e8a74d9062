/*
 * Plain-object singleton that adds a proxy component of type M to a new GameObject so it can
 * receive Unity events. The instance is created when the type is first used and created again
 * lazily after Destroy. ProxyEvent tears the instance down when a Destroy event arrives.
 */
namespace BriteVel
{
	using UnityEngine;


	public abstract class MonoSingleton<T, M> : IMonoProxyListener where T : MonoSingleton<T, M>, new() where M : MonoProxy
	{
		protected MonoProxy monoProxy;


		#region 实例化
		private static T instance = new T();


		protected static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new T();
				}
				return instance;
			}
		}


		protected MonoSingleton()
		{
			monoProxy = MonoProxy.Build<M>(this);
			monoProxy.name += "-singleton";
			// Runs from the base constructor, before T's own constructor body.
			Constructor();
		}


		protected virtual void Constructor()
		{}


		public static void Destroy()
		{
			if (instance != null)
			{
				GameObject.Destroy(instance.monoProxy);
				instance.MonoSingletonClear();
				instance = null;
			}
		}


		public virtual void ProxyEvent(MonoEvent monoEvent)
		{
			switch (monoEvent)
			{
				case MonoEvent.Destroy:
					Destroy();
					break;
				case MonoEvent.Update:
					break;
			}
		}


		/// <summary>
		/// 强制先实例化
		/// </summary>
		protected static void Initilize()
		{
			if (instance == null)
			{
				instance = new T();
			}
		}


		protected abstract void MonoSingletonClear();
		#endregion
	}
}
