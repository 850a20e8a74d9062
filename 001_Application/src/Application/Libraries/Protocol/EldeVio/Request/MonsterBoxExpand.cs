/*
 * Request with no payload. Its Response gives a Result, a diamond count and monsterBoxLength.
 */
namespace EldeVio.Request
{
    public class MonsterBoxExpand : Request<MonsterBoxExpand.Response>
    {
        public MonsterBoxExpand() {}

        public MonsterBoxExpand(IRequestSubscriber<MonsterBoxExpand.Response> subscriber) : base(subscriber)
        {

        }

        public struct Response
        {
            /// <summary>
            /// ReachedMaxLevel and NoDiamonds are reported apart from the general ErrorOccured,
            /// which is 3. Success is 0, so a zeroed Response reads as Success.
            /// </summary>
            public enum Result
            {
                Success,
                ReachedMaxLevel,
                NoDiamonds,
                ErrorOccured
            }

            public Response(Result result, int diamond, int monsterBoxLength)
            {
                this.result     = result;
                this.diamond    = diamond;
                this.monsterBoxLength = monsterBoxLength;
            }

            public Result result;
            public int diamond;
            public int monsterBoxLength;
        }
    }
}
