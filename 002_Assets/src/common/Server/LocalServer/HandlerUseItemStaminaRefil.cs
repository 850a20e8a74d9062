using EldeVio;
using EldeVio.Request;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerUseItemStaminaRefil : HandlerGeneric<EldeVio.Request.UseItemStaminaRefill>
	{
		public override object Handle(EldeVio.Request.UseItemStaminaRefill request)
		{
			return request.BuildResponseData(new EldeVio.Request.UseItemStaminaRefill.Response());
		}
	}
}
