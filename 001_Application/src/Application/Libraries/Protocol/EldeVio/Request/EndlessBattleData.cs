/*
 * Request with no payload that returns an EndlessBattle array. Unlike most requests here, it takes
 * a plain Action callback, and the base constructor stores that callback directly.
 */
using System;

namespace EldeVio.Request
{
    public class EndlessBattleData : Request<EndlessBattleData.Response>
    {
        public EndlessBattleData() {}

        public EndlessBattleData(Action<EndlessBattleData.Response> subscriber) : base(subscriber)
        {

        }

        public struct Response
        {
            public Response(EldeVio.House.EndlessBattle[] endlessBattle)
            {
                this.endlessBattle = endlessBattle;
            }

            public EldeVio.House.EndlessBattle[] endlessBattle;
        }
    }
}
