using EldeVio;
using EldeVio.Request;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerUseItemTenantLevelUp : HandlerGeneric<EldeVio.Request.UseItemTenantLevelUp>
	{
		public override object Handle(EldeVio.Request.UseItemTenantLevelUp request)
		{
			return request.BuildResponseData(new EldeVio.Request.UseItemTenantLevelUp.Response());
		}
	}
}
