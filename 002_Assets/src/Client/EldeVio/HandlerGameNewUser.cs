using EldeVio;
using EldeVio.Request;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerGameNewUser : HandlerGeneric<EldeVio.Request.NewUser>
	{
		public override object Handle(EldeVio.Request.NewUser request)
		{
			// A new player, with the name given, takes the place of the running game's player.
			LocalData.User = HandlerUserData.BuildUserData(LocalData.NewUserId(), request.name);
			LocalData.DailyDay = 0;
			LocalData.DailyNext = LocalData.EndlessFree = LocalData.ShareNext = default(System.DateTime);
			LocalData.Rated = false;
			return request.BuildResponseData(new EldeVio.Request.NewUser.Response(
				LocalData.User.id));
		}
	}
}
