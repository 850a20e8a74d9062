using EldeVio;
using EldeVio.Request;
using EldeVio.Battle;
using EldeVio.House;

namespace Connection.LocalServer
{
    public class HandlerEndlessBattle : HandlerGeneric<EldeVio.Request.EndlessBattleData>
    {
        public override object Handle(EldeVio.Request.EndlessBattleData request)
        {
            return request.BuildResponseData(new EldeVio.Request.EndlessBattleData.Response(new EldeVio.House.EndlessBattle[]{}));
        }
    }
}
