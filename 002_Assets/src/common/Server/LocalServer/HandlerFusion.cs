using EldeVio;
using EldeVio.Request;
using EldeVio.Battle;
using Property = EldeVio.Battle.Property;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerFusion : HandlerGeneric<EldeVio.Request.Fusion>
    {
		public override object Handle(EldeVio.Request.Fusion request)
		{
			Ally ally = new Ally(10,1000,new Unit(request.unitIds[0],
				HandlerGameData.unitAllySkins[0],HandlerGameData.weaponsID[0], Unit.Type.LongRange, new Unit.Performance(1,2,10),
				new Property.Attack(100),new Property.Defense(1000,10),Property.Element.Fire, Unit.Rank.Normal),HandlerGameData.rarety[1]);
			Tenant tenant = new Tenant(HandlerGameData.tenantIds [0], "blabla", ally,8,1500,10000,"bdkbdb",0);
            return request.BuildResponseData(new EldeVio.Request.Fusion.Response(tenant, 1343));
        }
    }
}
