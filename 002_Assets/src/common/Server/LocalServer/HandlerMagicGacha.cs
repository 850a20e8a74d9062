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
			// The master data's gacha of the type: its cost in gold (friend gacha), diamonds, or items (a gacha ticket; the pick-up
			// gacha's AVATAR_DIRECTOR, as the maou's item board uses it) buys a new tenant, if the monster box has room;
			// the answer holds what is left of the resource paid.
			ref EldeVio.House.UserData user = ref LocalData.User;
			EldeVio.House.Gacha gacha = System.Array.Find(LocalData.Master.gacha, g => g.type == request.type);
			Item.UniqKey ticket = request.type == EldeVio.House.Gacha.Type.GahcaTicket ? Item.UniqKey.GachaTicket
				: request.type == EldeVio.House.Gacha.Type.GACHA_PICKUP2 ? Item.UniqKey.AVATAR_DIRECTOR : Item.UniqKey.None;
			int have = ticket != Item.UniqKey.None ? LocalData.ItemCount(ticket) : gacha.resType == UserResourceType.Gold ? user.resources.gold : user.resources.diamonds;
			EldeVio.Request.Gacha.Response.Result result = user.tenats.Length >= user.maxTenant ? EldeVio.Request.Gacha.Response.Result.NotSpace
				: gacha.resCost < 1 || have < gacha.resCost ? EldeVio.Request.Gacha.Response.Result.NotEnoughResources : EldeVio.Request.Gacha.Response.Result.Success;
			if (result != EldeVio.Request.Gacha.Response.Result.Success)
			{
				return request.BuildResponseData(new EldeVio.Request.Gacha.Response(result, request.type, have, new Tenant()));
			}
			if (ticket != Item.UniqKey.None) LocalData.AddItem(ticket, -gacha.resCost);
			else if (gacha.resType == UserResourceType.Gold) user.resources.gold -= gacha.resCost;
			else user.resources.diamonds -= gacha.resCost;
			Tenant tenant = LocalData.NewTenant(HandlerGameData.rarety[request.type == EldeVio.House.Gacha.Type.Friend ? 0 : 1]);
			user.tenats = LocalData.Add(user.tenats, new[] { tenant });
			return request.BuildResponseData(new EldeVio.Request.Gacha.Response(result, request.type, have - gacha.resCost, tenant));
        }
    }
}
