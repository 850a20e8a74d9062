/*
 * Has no fields; the reply is the full House.UserData, written qualified because UserData here
 * names this class.
 */
using EldeVio.House;

namespace EldeVio.Request
{
    public class UserData : Request<House.UserData>
    {
        public UserData() { }

        public UserData(IRequestSubscriber<House.UserData> subscriber) : base(subscriber)
        {
        }
    }
}
