using EldeVio;
using EldeVio.Request;
using EldeVio.House;
using EldeVio.Client;

namespace Connection.LocalServer
{
	public class HandlerPurchaseConfirm : HandlerGeneric<EldeVio.Request.PurchaseConfirm>
	{
		public override object Handle(EldeVio.Request.PurchaseConfirm request)
		{
			return request.BuildResponseData(new EldeVio.Request.PurchaseConfirm.Response(10,"sdsd"));
		}
	}
}
