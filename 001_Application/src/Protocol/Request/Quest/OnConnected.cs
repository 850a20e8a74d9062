/*
 * Connection request that carries a user private key string and a Language; its Result wraps one
 * private bool.
 */
using LitJson;
using EldeVio.Client;

namespace EldeVio.Request
{
	public class OnConnected : Request<OnConnected.Result>
	{
		public string userPrivateKey;
		public Language lang;
		
		public OnConnected() : base()
		{}

		public OnConnected(string userPrivateKey, 
						   Language language,
						   IRequestSubscriber<Result> subscriber):base(subscriber)
		{
			this.userPrivateKey = userPrivateKey;
			this.lang = language;
		}
		
		public struct Result
		{
			/// <summary>
			/// Private, so only the constructor can set it, and a default Result holds false.
			/// </summary>
			private bool result;
			
			public Result(bool value)
			{
				this.result = value;
			}
		}
	}
}
