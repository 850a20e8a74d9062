/*
 * Request with no payload. Its Response holds a FriendData array taken from the constructor's
 * friendList argument.
 */
namespace EldeVio.Request
{
    public class FriendList : Request<FriendList.Response>
    {
        public FriendList() {}
        public FriendList(IRequestSubscriber<FriendList.Response> subscriber) : base(subscriber){}
        public struct Response
        {
            public Response(House.FriendData[] friendList)
            {
                friendDataArray = friendList;
            }

            public EldeVio.House.FriendData[] friendDataArray;
        }
    }
}
