using EldeVio.Request;

namespace Connection.LocalServer
{
	// Net sends OnConnected first on every connect: the answer tells whether the key is the local player's (none yet: a new player).
	public class HandlerOnConnected : HandlerGeneric<EldeVio.Request.OnConnected>
	{
		public override object Handle(EldeVio.Request.OnConnected request)
		{
			return request.BuildResponseData(new OnConnected.Result(string.IsNullOrEmpty(request.userPrivateKey) || request.userPrivateKey == LocalData.User.id));
		}
	}
}
