using EldeVio;
using EldeVio.Request;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerFacebook : HandlerGeneric<EldeVio.Request.FacebookShare>
    {
		public override object Handle(EldeVio.Request.FacebookShare request)
		{
			return request.BuildResponseData(new FacebookShare.Response(true, new EldeVio.House.PresentData[]{},10));
		}
    }
}
