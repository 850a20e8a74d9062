/*
 * Draws from one gacha, restating its type and resCost. The reply gives a Result, the gacha type,
 * a resValue and the Tenant obtained.
 */
using EldeVio.House;

namespace EldeVio.Request
{
    public class Gacha : Request<Gacha.Response>
    {
        /// <summary>
        /// House.Gacha is written in full because inside this class Gacha names the request itself.
        /// </summary>
        public EldeVio.House.Gacha.Type type;
        public int resCost;

        public Gacha() { }

        public Gacha(EldeVio.House.Gacha.Type gachaType, int resourceCost, IRequestSubscriber<Gacha.Response> subscriber) : base(subscriber)
        {
            this.type = gachaType;
            this.resCost = resourceCost;
        }

        public struct Response
        {
            public enum Result
            {
                Success,
                NotEnoughResources,
                NotSpace
            }

            public Result result;
            public EldeVio.House.Gacha.Type gachaType;
            public int resValue;
            public Tenant tenant;

            /// <summary>
            /// resValue is filled from resourceValue.
            /// </summary>
            public Response(Result result, EldeVio.House.Gacha.Type gachaType, int resourceValue, Tenant tenant)
            {
                this.result = result;
                this.gachaType = gachaType;
                this.resValue = resourceValue;
                this.tenant = tenant;
            }
        }
    }
}
