/*
 * Carries a MonsterId string and receives a bool sucess and a message. A zeroed Response has
 * sucess false and a null message.
 */
namespace EldeVio.Request
{
    public class FriendRequest : Request<FriendRequest.Response>
    {
        public string MonsterId;

        public FriendRequest() { }

        public FriendRequest(string monsterId, IRequestSubscriber<FriendRequest.Response> subscriber) : base(subscriber)
        {
            MonsterId = monsterId;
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
