using EldeVio;
using EldeVio.Request;
using EldeVio.Battle;
using Property = EldeVio.Battle.Property;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerGacha : HandlerGeneric<EldeVio.Request.Gacha>
    {
		public override object Handle(EldeVio.Request.Gacha request)
        {
			Tenant tenant = new Tenant(HandlerGameData.tenantIds [1],"Monster" + UnityEngine.Random.value,new Ally(1,2,new Unit(
				UnityEngine.Random.value.ToString(),HandlerGameData.unitAllySkins[UnityEngine.Random.Range(0,HandlerGameData.unitAllySkins.Length)],HandlerGameData.weaponsID[1],
				Unit.Type.Meele,new
				Unit.Performance(10,1,10),new Property.Attack(10),new Property.Defense(10,10),
				Property.Element.Water,Unit.Rank.Normal),HandlerGameData.rarety[1]),2,41,111,"Ability Description",0);
			return request.BuildResponseData(new EldeVio.Request.Gacha.Response(EldeVio.Request.Gacha.Response.Result.Success,request.type,10,tenant));
        }
    }
}
