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
			HandlerGameData.allyString = request.team.tenants;
			return request.BuildResponseData(new EldeVio.Request.ChangeTeam.Result(true));
		}
	}
}
