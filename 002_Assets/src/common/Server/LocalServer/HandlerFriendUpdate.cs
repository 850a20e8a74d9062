/*
 * Answers a friend update with the player's current friends list and stores nothing.
 */
using EldeVio;
using EldeVio.Request;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerFriendUpdate : HandlerGeneric<EldeVio.Request.FriendUpdate>
    {
		public override object Handle(EldeVio.Request.FriendUpdate request)
        {
			return request.BuildResponseData(new EldeVio.Request.FriendUpdate.Response(LocalData.User.friends));
        }
    }
}
