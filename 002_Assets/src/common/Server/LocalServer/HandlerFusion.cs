using EldeVio;
using EldeVio.Request;
using EldeVio.Battle;
using Property = EldeVio.Battle.Property;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerFusion : HandlerGeneric<EldeVio.Request.Fusion>
    {
		public override object Handle(EldeVio.Request.Fusion request)
		{
			// The first tenant takes the others' experience (twice a same kind's, one and a half a same element's, as PanelFusion shows)
			// for 10 gold a rarity and level of each; the others leave. The answer is the new first tenant and the gold left, or -1 for too few, unknown tenants or too little gold.
			ref EldeVio.House.UserData user = ref LocalData.User;
			string[] ids = request.unitIds ?? new string[0];
			int baseIndex = ids.Length < 2 ? -1 : LocalData.TenantIndex(ids[0]);
			Tenant[] materials = System.Array.FindAll(user.tenats, t => System.Array.IndexOf(ids, t.ally.unit.id) > 0);
			Tenant tenant = baseIndex < 0 ? new Tenant() : user.tenats[baseIndex];
			int price = 0, exp = 0;
			foreach (Tenant material in materials)
			{
				price += int.Parse(material.ally.rare) * 10 * material.lvl;
				float bonus = material.id == tenant.id ? 2f : material.ally.unit.e == tenant.ally.unit.e ? 1.5f : 1f;
				exp += (int)(material.exp * bonus);
			}
			if (baseIndex < 0 || materials.Length != ids.Length - 1 || price > user.resources.gold)
			{
				return request.BuildResponseData(new EldeVio.Request.Fusion.Response(new Tenant(), -1));
			}
			tenant.exp = System.Math.Min(tenant.exp + exp, LocalData.ExpOf(tenant.ally.rare, LocalData.MaxLevel(tenant.ally.rare)));
			tenant.lvl = LocalData.LevelOf(tenant.ally.rare, tenant.exp);
			user.tenats[baseIndex] = tenant;
			user.tenats = System.Array.FindAll(user.tenats, t => System.Array.IndexOf(ids, t.ally.unit.id) <= 0);
			user.resources.gold -= price;
			return request.BuildResponseData(new EldeVio.Request.Fusion.Response(tenant, user.resources.gold));
        }
    }
}
