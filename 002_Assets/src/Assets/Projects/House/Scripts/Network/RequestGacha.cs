/*
 * Sends a gacha draw. When it succeeds, it charges the spent resource locally, adds the drawn
 * tenant to the user's tenants and passes it to the caller.
 */
using System;
using EldeVio.House;
using EldeVio.Request;
using Connection;

namespace House
{
    public class RequestGacha : IRequestSubscriber<EldeVio.Request.Gacha.Response>
    {
        public static void SendRequest(EldeVio.House.Gacha.Type gachaType, int resourceCost, Action<Tenant> callback)
        {
            Net.Request(new EldeVio.Request.Gacha(gachaType, resourceCost, new RequestGacha(callback)));
        }

        private readonly Action<Tenant> callback;

        private RequestGacha(Action<Tenant> callback)
        {
            this.callback = callback;
        }

        void IRequestSubscriber<EldeVio.Request.Gacha.Response>.Callback(EldeVio.Request.Gacha.Response data)
        {
            switch (data.result)
            {

                // For these results nothing is updated and the callback is never called, so the
                // caller gets no answer for a refused draw.
                case EldeVio.Request.Gacha.Response.Result.NotEnoughResources:
                case EldeVio.Request.Gacha.Response.Result.NotSpace:
                    {

                        break;
                    }
                default:
                    {
                        // Diamond and Friend draws set that resource to the server's value, a
                        // ticket draw removes one gacha ticket, and a GACHA_PICKUP2 draw sets the
                        // item count to resValue. Other types change no resource.
                        switch (data.gachaType)
                        {
                            case EldeVio.House.Gacha.Type.Diamond:
                                UserDataResources.UpdateResource(UserResourceType.Diamond, data.resValue);
                                break;
                            case EldeVio.House.Gacha.Type.Friend:
                                UserDataResources.UpdateResource(UserResourceType.Gold, data.resValue);
                                break;
                            case EldeVio.House.Gacha.Type.GahcaTicket:
                                UserDataItem.RemoveItems(new Item[] { new Item(Item.UniqKey.GachaTicket, 1) });
                                break;
                            case EldeVio.House.Gacha.Type.GACHA_PICKUP2:
                                UserDataItem.SetItem(Item.UniqKey.AVATAR_DIRECTOR, data.resValue);
                                break;
                        }
                        // The tenant is added before the callback runs, so the callback already
                        // finds it among the user's tenants.
                        UserDataTenants.AddTenant(data.tenant);
                        callback(data.tenant);
                        break;
                    }
            }

        }
    }
}
