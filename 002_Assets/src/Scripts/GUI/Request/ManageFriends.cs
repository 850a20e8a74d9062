/*
 * Sends one add-or-remove friend request as soon as it is constructed. When the server replies, it
 * either updates the local friend status and runs the caller's callback, or shows the friend-limit
 * popup with the friend's name and hands the same callback to it.
 */
namespace MaisonGUI
{
	using System;

	using EldeVio.Request;

	using BriteVel;

	public class ManageFriends : IRequestSubscriber<ManageFriendRequest.Response>
	{
		System.Action callback;
		private bool friendStatus;
		private string friendId;

		public ManageFriends(string friendId, bool isFriend, Action callback)
		{
			friendStatus = isFriend;
			this.friendId = friendId;
			this.callback = callback;

			Connection.Net.Request(new ManageFriendRequest(friendId, isFriend, this));					
		}

		void IRequestSubscriber<ManageFriendRequest.Response>.Callback(ManageFriendRequest.Response data)
		{
			if (data.sucess)
			{
                House.UserDataFriends.ChangeFriendStatus(friendId, friendStatus);
                callback();
			}
			else
            {
                PopupOK.ShowFreindReachedTheLimit(House.UserDataFriends.GetFriend(friendId).userName, callback);
            }
		}
	}
}
