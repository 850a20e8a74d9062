/*
 * Answers the handshake with OK or the first outdated part. The client version is checked first,
 * so a client behind in both gets ClientOutdated.
 */
using EldeVio;
using EldeVio.Request;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerHandShake : HandlerGeneric<EldeVio.Request.Handshake>
	{
		public override object Handle(EldeVio.Request.Handshake request)
		{
			// An older client, or resources older than the server's, are outdated.
			Handshake.Message message = request.vClient < Settings.Config.ClientVersion ? Handshake.Message.ClientOutdated
				: request.vResource < HandlerDownloadableResources.VERSION ? Handshake.Message.ResourcesOutdated : Handshake.Message.OK;
			return request.BuildResponseData(new EldeVio.Request.Handshake.Result(message,string.Empty));
		}
	}
}
