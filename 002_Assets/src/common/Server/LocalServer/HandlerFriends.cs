using System;
using EldeVio.House;
using EldeVio.Request;

namespace Connection.LocalServer
{
	/// <summary>
	/// A friend request to the helper whose leader is the monster named: the local server's other players accept at once.
	/// </summary>
	public class HandlerFriendRequest : HandlerGeneric<EldeVio.Request.FriendRequest>
	{
		public override object Handle(EldeVio.Request.FriendRequest request)
		{
			FriendData player = Array.Find(LocalData.Players, p => p.leaderMonster.ally.unit.id == request.MonsterId);
			if (player.userId == null || Array.Exists(LocalData.User.friends, f => f.userId == player.userId))
			{
				return request.BuildResponseData(new EldeVio.Request.FriendRequest.Response(false, "no such player, or a friend already"));
			}
			player.isFriend = true;
			LocalData.User.friends = LocalData.Add(LocalData.User.friends, new[] { player });
			return request.BuildResponseData(new EldeVio.Request.FriendRequest.Response(true, player.userName));
		}
	}

	/// <summary>
	/// Accepting a friend request (up to the friend limit) or removing a friend or a request.
	/// </summary>
	public class HandlerManageFriendRequest : HandlerGeneric<ManageFriendRequest>
	{
		public const int MAX_FRIENDS = 20;

		public override object Handle(ManageFriendRequest request)
		{
			ref EldeVio.House.UserData user = ref LocalData.User;
			int index = Array.FindIndex(user.friends, f => f.userId == request.FriendId);
			if (index < 0 || request.IsFriend && Array.FindAll(user.friends, f => f.isFriend).Length >= MAX_FRIENDS)
			{
				return request.BuildResponseData(new ManageFriendRequest.Response(false, "unknown player, or the friend limit is reached"));
			}
			if (request.IsFriend)
			{
				user.friends[index].isFriend = true;
			}
			else
			{
				user.friends = Array.FindAll(user.friends, f => f.userId != request.FriendId);
			}
			return request.BuildResponseData(new ManageFriendRequest.Response(true, request.FriendId));
		}
	}
}
