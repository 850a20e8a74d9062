/*
 * Forwards OnDestroy to the listener as MonoEvent.Destroy.
 */
namespace BriteVel
{
	using UnityEngine;


	public class MonoProxyDestroy : MonoProxy
	{
		void OnDestroy()
		{
			proxyListener.ProxyEvent(MonoEvent.Destroy);
		}
	}
}
