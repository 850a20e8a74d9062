/*
 * Answers the game-server-data request with a fixed result holding the text "null", not a null
 * reference, whatever the request holds.
 */
using EldeVio;
using EldeVio.Request;
using EldeVio.House;
using EldeVio.Battle;
using EldeVio.Client;
using UnityEngine;
namespace Connection.LocalServer
{
    public class HandlerGameServerData : HandlerGeneric<EldeVio.Request.GameServerData>
    {
		public override object Handle(EldeVio.Request.GameServerData request)
		{
			return request.BuildResponseData(new EldeVio.Request.GameServerData.Result("null"));
		}
    }
}
