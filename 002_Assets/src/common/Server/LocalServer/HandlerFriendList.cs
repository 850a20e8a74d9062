/*
 * Lists the local server's other players as helpers, marking those who are the player's friends;
 * BuildPlayers makes those players.
 */
using EldeVio;
using EldeVio.Request;
using EldeVio.House;
using EldeVio.Battle;
using Property = EldeVio.Battle.Property;

namespace Connection.LocalServer
{
	public class HandlerFriendList : HandlerGeneric<EldeVio.Request.FriendList>
	{
		public override object Handle(EldeVio.Request.FriendList request)
		{
			FriendData[] helpers = (FriendData[])LocalData.Players.Clone();
			for (int i = 0; i < helpers.Length; i++)
			{
				// isFriend is worked out anew on every request from the player's friends list.
				helpers[i].isFriend = System.Array.Exists(LocalData.User.friends, f => f.userId == helpers[i].userId && f.isFriend);
			}
			return request.BuildResponseData(new EldeVio.Request.FriendList.Response(helpers));
		}

		// The other players of the local server, whose leaders help in battle.
		public static FriendData[] BuildPlayers()
		{
			// Four players p0 to p3. Rarity and tenant id alternate with i, and the number after
			// the name is 5 + i, so 5 to 8.
			FriendData[] players = new FriendData[4];
			for (int i = 0; i < players.Length; i++)
			{
				string rare = HandlerGameData.rarety[i % HandlerGameData.rarety.Length];
				players[i] = new FriendData("p" + i, "player" + i, false, 5 + i, new Tenant(HandlerGameData.tenantIds[i % 2], "leader" + i, new Ally(1, 11,
					HandlerGameData.BuildUnit("p" + i + "u", HandlerGameData.unitAllySkins, HandlerGameData.weaponsID), rare), 1, 0, 100, "sdsdsd", LocalData.MaxLevel(rare)), 0f);
			}
			return players;
		}
	}
}
