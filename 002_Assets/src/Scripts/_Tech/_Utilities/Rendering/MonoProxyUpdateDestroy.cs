/*
 * Forwards OnDestroy to the listener and, through its base, Update as well.
 */
namespace BriteVel
{
	using UnityEngine;


	public class MonoProxyUpdateDestroy : MonoProxyUpdate
	{
		void OnDestroy()
		{
			proxyListener.ProxyEvent(MonoEvent.Destroy);
		}
	}
}
