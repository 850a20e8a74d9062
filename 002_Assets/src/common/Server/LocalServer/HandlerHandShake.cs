using EldeVio;
using EldeVio.Request;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerHandShake : HandlerGeneric<EldeVio.Request.Handshake>
	{
		public override object Handle(EldeVio.Request.Handshake request)
		{
			return request.BuildResponseData(new EldeVio.Request.Handshake.Result(0,string.Empty));
		}
	}
}
