using EldeVio;
using EldeVio.Request;
using EldeVio.House;
using EldeVio.Battle;
using Property = EldeVio.Battle.Property;

namespace Connection.LocalServer
{
	public class HandlerFriendList : HandlerGeneric<EldeVio.Request.FriendList>
	{
		public override object Handle(EldeVio.Request.FriendList request)
		{
			FriendData data = new FriendData("sdsds","blabla",true,-3,new Tenant("231","sdsd",new Ally(1,11,new Unit("121",HandlerGameData.unitAllySkins[3],HandlerGameData.weaponsID[0],
				Unit.Type.LongRange,new Unit.Performance(),new Property.Attack(),new Property.Defense(),
				Property.Element.Fire, Unit.Rank.Normal),HandlerGameData.rarety[1]),11,22,100,"sdsdsd",0),0f);
			return request.BuildResponseData(new EldeVio.Request.FriendList.Response(new FriendData[] {data}));
		}
	}
}
