using EldeVio;
using EldeVio.Request;
using EldeVio.Battle;
using EldeVio.House;

namespace Connection.LocalServer
{
    public class HandlerSellTenants : HandlerGeneric<EldeVio.Request.SellTenants>
    {
        public override object Handle(EldeVio.Request.SellTenants request)
        {
            return request.BuildResponseData(new EldeVio.Request.SellTenants.Response(100));
        }
    }
}
