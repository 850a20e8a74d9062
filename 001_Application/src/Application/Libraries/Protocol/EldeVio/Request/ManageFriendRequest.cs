/*
 * Carries a FriendId and an IsFriend flag, which the constructor takes in that order, and receives
 * a bool sucess and a message string.
 */
namespace EldeVio.Request
{
    public class ManageFriendRequest : Request<ManageFriendRequest.Response>
    {
        public bool IsFriend;
        public string FriendId;

        public ManageFriendRequest() { }

        public ManageFriendRequest(string friendId, bool isFriend, IRequestSubscriber<ManageFriendRequest.Response> subscriber) : base(subscriber)
        {
            FriendId = friendId;
            IsFriend = isFriend;
        }

        public struct Response
        {
            public Response(bool sucess, string message)
            {
                this.sucess = sucess;
                this.message = message;
            }

            public bool sucess;
            public string message;
        }
    }
}
