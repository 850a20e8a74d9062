using EldeVio;
using EldeVio.Request;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerRoomEdit : HandlerGeneric<EldeVio.Request.RoomEdit>
	{
		public override object Handle(EldeVio.Request.RoomEdit request)
		{
			// Room i holds the tenant of team place i (none: "0" or null; a tenant leaves its other place) and the player's furniture named.
			ref EldeVio.House.UserData user = ref LocalData.User;
			string tenantId = request.tenantId == "0" ? null : request.tenantId;
			string[] fIds = request.fIds ?? new string[0];
			bool ok = request.roomIndex >= 0 && request.roomIndex < user.rooms.Length && request.roomIndex < user.team.tenants.Length
				&& (tenantId == null || LocalData.TenantIndex(tenantId) >= 0)
				&& System.Array.TrueForAll(fIds, id => id == null || System.Array.Exists(LocalData.User.furniture, f => f.itemId == id));
			if (ok)
			{
				user.rooms[request.roomIndex] = new Room(fIds);
				string[] team = user.team.tenants;
				for (int i = 0; i < team.Length; i++) if (team[i] == tenantId) team[i] = null;
				team[request.roomIndex] = tenantId;
			}
			return request.BuildResponseData(new EldeVio.Request.RoomEdit.Response(ok, ok ? "okiDoki" : "unknown room, tenant or furniture"));
		}
	}
}
