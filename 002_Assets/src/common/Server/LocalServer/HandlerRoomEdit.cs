using EldeVio;
using EldeVio.Request;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerRoomEdit : HandlerGeneric<EldeVio.Request.RoomEdit>
	{
		public override object Handle(EldeVio.Request.RoomEdit request)
		{
			// Room i holds the tenant of team place i and the player's furniture named.
			ref EldeVio.House.UserData user = ref LocalData.User;
			string[] fIds = request.fIds ?? new string[0];
			bool ok = request.roomIndex >= 0 && request.roomIndex < user.rooms.Length && request.roomIndex < user.team.tenants.Length
				&& (request.tenantId == null || LocalData.TenantIndex(request.tenantId) >= 0)
				&& System.Array.TrueForAll(fIds, id => id == null || System.Array.Exists(LocalData.User.furniture, f => f.itemId == id));
			if (ok)
			{
				user.rooms[request.roomIndex] = new Room(fIds);
				user.team.tenants[request.roomIndex] = request.tenantId;
			}
			return request.BuildResponseData(new EldeVio.Request.RoomEdit.Response(ok, ok ? "okiDoki" : "unknown room, tenant or furniture"));
		}
	}
}
