using EldeVio;
using EldeVio.Request;
using EldeVio.Battle;
using Property = EldeVio.Battle.Property;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerGacha : HandlerGeneric<EldeVio.Request.Gacha>
    {
		public override object Handle(EldeVio.Request.Gacha request)
        {
			// The master data's gacha of the type: its cost in gold (friend gacha), diamonds or a gacha ticket buys a new tenant,
			// if the monster box has room; the answer holds what is left of the resource paid.
			ref EldeVio.House.UserData user = ref LocalData.User;
			EldeVio.House.Gacha gacha = System.Array.Find(LocalData.Master.gacha, g => g.type == request.type);
			bool ticket = request.type == EldeVio.House.Gacha.Type.GahcaTicket;
			int have = ticket ? LocalData.ItemCount(Item.UniqKey.GachaTicket) : gacha.resType == UserResourceType.Gold ? user.resources.gold : user.resources.diamonds;
			EldeVio.Request.Gacha.Response.Result result = user.tenats.Length >= user.maxTenant ? EldeVio.Request.Gacha.Response.Result.NotSpace
				: gacha.resCost < 1 || have < gacha.resCost ? EldeVio.Request.Gacha.Response.Result.NotEnoughResources : EldeVio.Request.Gacha.Response.Result.Success;
			if (result != EldeVio.Request.Gacha.Response.Result.Success)
			{
				return request.BuildResponseData(new EldeVio.Request.Gacha.Response(result, request.type, have, new Tenant()));
			}
			if (ticket) LocalData.AddItem(Item.UniqKey.GachaTicket, -gacha.resCost);
			else if (gacha.resType == UserResourceType.Gold) user.resources.gold -= gacha.resCost;
			else user.resources.diamonds -= gacha.resCost;
			Tenant tenant = LocalData.NewTenant(HandlerGameData.rarety[request.type == EldeVio.House.Gacha.Type.Friend ? 0 : 1]);
			user.tenats = LocalData.Add(user.tenats, new[] { tenant });
			return request.BuildResponseData(new EldeVio.Request.Gacha.Response(result, request.type, have - gacha.resCost, tenant));
        }
    }
}
