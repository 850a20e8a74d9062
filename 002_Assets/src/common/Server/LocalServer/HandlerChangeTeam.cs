using EldeVio;
using EldeVio.Request;
using EldeVio.Battle;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerChangeTeam : HandlerGeneric<EldeVio.Request.ChangeTeam>
	{
		public override object Handle(EldeVio.Request.ChangeTeam request)
		{
			// Every place holds one of the player's tenants, or none ("0" or null).
			string[] team = request.team.tenants ?? new string[0];
			bool ok = System.Array.TrueForAll(team, id => id == null || id == "0" || LocalData.TenantIndex(id) >= 0);
			if (ok)
			{
				LocalData.User.team = request.team;
			}
			return request.BuildResponseData(new EldeVio.Request.ChangeTeam.Result(ok));
		}
	}
}
