/*
 * Sends a fusion request for the given tenant ids and reports success along with the tenant from
 * the response.
 */
using System;
using EldeVio.House;
using EldeVio.Request;
using Connection;

namespace House
{
    public class RequestFusion : IRequestSubscriber<Fusion.Response>
    {
        public static void SendRequest(string[] tenantIds, Action<bool, Tenant> callback)
        {
            new RequestFusion(tenantIds, callback);
        }

        private readonly Action<bool, Tenant> callback;

        private RequestFusion(string[] tenantsIds, Action<bool, Tenant> callback)
        {
            this.callback = callback;
            Net.Request(new Fusion(tenantsIds, this));
        }

        void IRequestSubscriber<Fusion.Response>.Callback(Fusion.Response data)
        {
            // A negative gold value marks failure; zero or more is the user's new gold. For
            // example, 0 still counts as success and sets gold to 0.
            bool isOk = data.userGold >= 0;
            if (isOk)
            {
                UserDataResources.UpdateResource(UserResourceType.Gold, data.userGold);
            }
            callback(isOk, data.tenant);
        }
    }
}
