using UnityEngine;

namespace Connection.LocalServer
{
	/// <summary>
	/// base of all local request handlers
	/// </summary>
	public abstract class Handler
	{
		public abstract object Handle(object request);
	}

	/// <summary>
	/// handler for a typed request, deserializes the raw request data
	/// </summary>
	public abstract class HandlerGeneric<T> : Handler where T : new()
	{
		private T dummy;

		public abstract object Handle(T request);

		public HandlerGeneric()
		{
			dummy = new T();
			Debug.Log(dummy.ToString());
		}

		public override object Handle(object requestData)
		{
			return Handle(EldeVio.Protocol.DeserializeData<T>(requestData));
		}
	}
}
