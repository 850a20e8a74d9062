/*
 * Base for components that forward Unity callbacks to a plain-object listener.
 */
namespace BriteVel
{
	using UnityEngine;


	public class MonoProxy : MonoBehaviour
	{
		protected IMonoProxyListener proxyListener;


		public static T Build<T>(IMonoProxyListener listener) where T : MonoProxy
		{
			GameObject go = new GameObject(listener.GetType().ToString());
			T mono = go.AddComponent<T>();
			// Set after AddComponent, so the listener is not yet available in the component's
			// Awake.
			mono.proxyListener = listener;
			return mono;
		}
	}
}
