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
			// The receipt is "product:number" (the store stand-in's): a diamond pack "diamond_NN" adds NN diamonds, once for each receipt.
			string product = (request.receipt ?? string.Empty).Split(':')[0];
			int diamonds;
			if (!product.StartsWith("diamond_") || !int.TryParse(product.Substring(8), out diamonds) || !LocalData.Receipts.Add(request.receipt))
			{
				return request.BuildResponseData(new EldeVio.Request.PurchaseConfirm.Response(-1, "unknown or used receipt"));
			}
			LocalData.User.resources.diamonds += diamonds;
			return request.BuildResponseData(new EldeVio.Request.PurchaseConfirm.Response(LocalData.User.resources.diamonds, product));
		}
	}
}
