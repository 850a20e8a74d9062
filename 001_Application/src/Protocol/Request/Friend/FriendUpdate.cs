/*
 * Sends the client's current array of friend ids and receives a FriendData array in reply. The
 * array is stored by reference, so later changes the caller makes to it show in the request.
 */
using EldeVio.House;

namespace EldeVio.Request
{
	public class FriendUpdate : Request<FriendUpdate.Response>
	{	
		public string[] friends;

		public FriendUpdate() : base()
		{}
		
		public FriendUpdate(string[] currentFriendArray, IRequestSubscriber<Response> subscriber):base(subscriber)
		{
			this.friends = currentFriendArray;
		}
		
		public struct Response
		{
			public EldeVio.House.FriendData[] friendDataArray;
			
			public Response(EldeVio.House.FriendData[] friendList)
			{
				this.friendDataArray = friendList;
			}
		}
	}
}
