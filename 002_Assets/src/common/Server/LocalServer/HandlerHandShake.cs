using EldeVio;
using EldeVio.Request;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerHandShake : HandlerGeneric<EldeVio.Request.Handshake>
	{
		public override object Handle(EldeVio.Request.Handshake request)
		{
			// The local server is built with the client: only an older client or older resources are outdated.
			Handshake.Message message = request.vClient < Settings.Config.ClientVersion ? Handshake.Message.ClientOutdated
				: request.vResource < Welcome.ResourceManager.Version ? Handshake.Message.ResourcesOutdated : Handshake.Message.OK;
			return request.BuildResponseData(new EldeVio.Request.Handshake.Result(message,string.Empty));
		}
	}
}
