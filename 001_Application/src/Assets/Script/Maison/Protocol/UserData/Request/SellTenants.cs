/*
 * Asks for the tenants listed by ID to be sold; the reply reports a gold value.
 */
namespace EldeVio.Request
{
    public class SellTenants : Request<SellTenants.Response>
    {
        public string[] unitIds;

        public SellTenants() { }

        public SellTenants(string[] unitIds, IRequestSubscriber<SellTenants.Response> subscriber) : base(subscriber)
        {
            this.unitIds = unitIds;
        }

        public struct Response
        {
            public int gold { get; private set; }

            /// <summary>
            /// this() must run first so the gold property's backing field is assigned before its
            /// private setter is called.
            /// </summary>
            public Response(int gold)
                : this()
            {
                this.gold = gold;
            }
        }
    }
}
