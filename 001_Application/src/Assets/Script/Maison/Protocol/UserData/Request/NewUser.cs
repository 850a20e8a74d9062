/*
 * Registers a new user with a name and a Language value; the reply carries the new userId.
 */
using EldeVio.Client;

namespace EldeVio.Request
{
    public class NewUser : Request<NewUser.Response>
    {
        public string name;
        public Language lang;

        public NewUser() { }

        public NewUser(string name, Language language, IRequestSubscriber<NewUser.Response> subscriber) : base(subscriber)
        {
            this.name = name;
            this.lang = language;
        }

        public struct Response
        {
            public string userId;

            public Response(string userId)
            {
                this.userId = userId;
            }
        }
    }
}
