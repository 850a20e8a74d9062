/*
 * Forwards each frame's Update to the listener as MonoEvent.Update.
 */
namespace BriteVel
{
	using UnityEngine;


	public class MonoProxyUpdate : MonoProxy
	{
		void Update()
		{
			proxyListener.ProxyEvent(MonoEvent.Update);
		}
	}
}
