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

                case EldeVio.Request.Gacha.Response.Result.NOT_ENOUGH_RESOURCE:
                case EldeVio.Request.Gacha.Response.Result.ERRONIOUS_GACHA_TYPE:
                    {

                        break;
                    }
                default:
                    {
                        switch (data.gachaType)
                        {
                            case EldeVio.House.Gacha.Type.DIAMOND:
                                UserDataResources.UpdateResource(UserResourceType.DIAMOND, data.resValue);
                                break;
                            case EldeVio.House.Gacha.Type.GOLD:
                                UserDataResources.UpdateResource(UserResourceType.GOLD, data.resValue);
                                break;
                            case EldeVio.House.Gacha.Type.ITEM:
                                UserDataItem.RemoveItems(new Item[] { new Item(Item.UniqKey.LEGENDARY_GACHA_CARD, 1) });
                                break;
                        }
                        UserDataTenants.AddTenant(data.tenant);
                        callback(data.tenant);
                        break;
                    }
            }

        }
    }
}
