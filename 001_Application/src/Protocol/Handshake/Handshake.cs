/*
 * Handshake request that sends the client and resource version numbers; its Result pairs a Message
 * status with text.
 */
using LitJson;
using EldeVio.Client;

namespace EldeVio.Request
{
	public class Handshake : Request<Handshake.Result>
	{
		public int	vClient;
		public int	vResource;

		public Handshake() : base()
		{}

		public Handshake(int clientVersion, 
						 int resourceVersion,
						 IRequestSubscriber<Handshake.Result> subscriber):base(subscriber)
		{
			this.vClient = clientVersion;
			this.vResource = resourceVersion;
		}

		/// <summary>
		/// OK is the first member and so has the value 0, which means a default Result reads as OK.
		/// </summary>
		public enum Message
		{
			OK,
			ClientOutdated,
			ResourcesOutdated,
			Maintenance,
		}

		public struct Result
		{
			public Message messageType;
			public string  message;

			public Result( Message messageType, string message)
			{
				this.messageType = messageType;
				this.message = message;
			}
		}
	}
}
