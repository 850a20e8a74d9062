using EldeVio;
using EldeVio.Request;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerUseItemTenantLevelUp : HandlerGeneric<EldeVio.Request.UseItemTenantLevelUp>
	{
		public override object Handle(EldeVio.Request.UseItemTenantLevelUp request)
		{
			// A level-up item raises the tenant one level; an unknown tenant, one at its top level or no item: an empty tenant.
			int index = LocalData.TenantIndex(request.id);
			if (index < 0 || LocalData.ItemCount(Item.UniqKey.TenantLevelUp) < 1 || LocalData.User.tenats[index].lvl >= LocalData.MaxLevel(LocalData.User.tenats[index].ally.rare))
			{
				return request.BuildResponseData(new EldeVio.Request.UseItemTenantLevelUp.Response());
			}
			LocalData.AddItem(Item.UniqKey.TenantLevelUp, -1);
			ref Tenant tenant = ref LocalData.User.tenats[index];
			tenant.lvl++;
			tenant.exp = LocalData.ExpOf(tenant.ally.rare, tenant.lvl);
			return request.BuildResponseData(new EldeVio.Request.UseItemTenantLevelUp.Response(tenant));
		}
	}
}
