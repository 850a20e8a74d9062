/*
 * Interfaces for requests that handle an untyped response, and for subscribers that receive typed
 * callback data.
 */
using LitJson;
using EldeVio.Client;
using EldeVio.Battle;

namespace EldeVio.Request
{
	public interface IRequest
	{
		void HandleResponse(object response);
	}

	public interface IRequestSubscriber<T>
	{
		void Callback(T data);
	}
}
