/*
 * Carries no payload; its Result returns gameServerIp, set from the ip constructor parameter.
 */
namespace EldeVio.Request
{
    public class GameServerData : Request<GameServerData.Result>
    {
        public GameServerData() { }

        public GameServerData(IRequestSubscriber<GameServerData.Result> subscriber) : base(subscriber)
        {
        }

        public struct Result
        {
            public string gameServerIp;

            public Result(string ip)
            {
                gameServerIp = ip;
            }
        }
    }
}
