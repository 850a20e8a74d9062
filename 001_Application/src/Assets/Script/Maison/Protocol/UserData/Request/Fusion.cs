/*
 * Asks for the units listed by ID to be fused; the response carries the resulting tenant and a
 * userGold value.
 */
using EldeVio.House;

namespace EldeVio.Request
{
    public class Fusion : Request<Fusion.Response>
    {
        public string[] unitIds;

        public Fusion() { }

        public Fusion(string[] unitIds, IRequestSubscriber<Fusion.Response> subscriber) : base(subscriber)
        {
            this.unitIds = unitIds;
        }

        public struct Response
        {
            public EldeVio.House.Tenant tenant;
            public int userGold;

            public Response(EldeVio.House.Tenant tenant, int userGold)
            {
                this.tenant = tenant;
                this.userGold = userGold;
            }
        }
    }
}
