/*
 * Defines two item-use requests. UseItemStaminaRefill carries no data and returns a
 * Resources.Stamina. UseItemTenantLevelUp names one unit by id and returns a Tenant.
 */
using EldeVio.House;

namespace EldeVio.Request
{
    public class UseItemStaminaRefill : Request<UseItemStaminaRefill.Response>
    {
        public UseItemStaminaRefill() { }

        public UseItemStaminaRefill(IRequestSubscriber<UseItemStaminaRefill.Response> subscriber) : base(subscriber)
        {
        }

        public struct Response
        {
            public Resources.Stamina stamina;

            public Response(Resources.Stamina stamina)
            {
                this.stamina = stamina;
            }
        }
    }
    public class UseItemTenantLevelUp : Request<UseItemTenantLevelUp.Response>
    {
        public string id;

        public UseItemTenantLevelUp() { }
        /// <summary>
        /// id is filled from the unitID parameter.
        /// </summary>
        public UseItemTenantLevelUp(string unitID, IRequestSubscriber<UseItemTenantLevelUp.Response> subscriber) : base(subscriber)
        {
            this.id = unitID;
        }

        public struct Response
        {
            public Tenant tenant;

            public Response(Tenant tenant)
            {
                this.tenant = tenant;
            }
        }
    }
}
