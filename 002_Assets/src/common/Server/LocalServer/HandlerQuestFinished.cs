using EldeVio;
using EldeVio.Request;
using EldeVio.House;
using EldeVio.Battle;
namespace Connection.LocalServer
{
	public class HandlerQuestFinished : HandlerGeneric<EldeVio.Request.QuestFinished>
    {
		public override object Handle(EldeVio.Request.QuestFinished request)
		{
			return request.BuildResponseData(new EldeVio.Request.QuestFinished.Response(3,100,300,0,100,2,155,new EldeVio.House.Resources.Stamina(10,10),new Maou(),10));
		}
    }
}
