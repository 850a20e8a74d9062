/*
 * Carries one login string. Its reply type is the nested Result struct, which holds a single bool
 * value, instead of the Response used by the other requests.
 */
namespace EldeVio.Request
{
    public class Login : Request<Login.Result>
    {
        public string login;

        public Login() {}

        public Login(string login, IRequestSubscriber<Login.Result> subscriber) : base(subscriber)
        {
            this.login = login;
        }

        public struct Result
        {
            public Result(bool value)
            {
                this.value = value;
            }

            public bool value;
        }
    }
}
