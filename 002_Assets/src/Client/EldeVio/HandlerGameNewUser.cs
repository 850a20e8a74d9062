using EldeVio;
using EldeVio.Request;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerGameNewUser : HandlerGeneric<EldeVio.Request.NewUser>
	{
		public override object Handle(EldeVio.Request.NewUser request)
		{
			return request.BuildResponseData(new EldeVio.Request.NewUser.Response(
				"sdsdsdsd"));
		}
	}
}
