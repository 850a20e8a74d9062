/*
 * Settles a daily quest through HandlerQuestFinished.Finish, so it follows the same rules as a
 * normal quest.
 */
using EldeVio;
using EldeVio.Request;
using EldeVio.House;
using EldeVio.Battle;
namespace Connection.LocalServer
{
	public class HandlerDailyQuestFinished : HandlerGeneric<EldeVio.Request.DailyQuestFinished>
    {
		public override object Handle(EldeVio.Request.DailyQuestFinished request)
		{
			return request.BuildResponseData(HandlerQuestFinished.Finish(request));
		}
    }
}
