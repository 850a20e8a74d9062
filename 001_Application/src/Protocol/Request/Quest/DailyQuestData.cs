/*
 * Daily quest requests: DailyQuestData fetches the daily quest list with the seconds left, while
 * DailyQuestFinished and DailyQuestBattle reuse the general quest finish and quest battle requests
 * unchanged.
 */
using System;
using LitJson;
using EldeVio.House;

namespace EldeVio.Request
{
	public class DailyQuestData : Request<DailyQuestData.Response>
	{
		public DailyQuestData() : base()
		{}
		
		public DailyQuestData(Action<Response> subscriber):base(subscriber)
		{}

		public struct Response
		{
			public DailyQuest[]	dQuest;
			/// <summary>
			/// 남은 시간(초)
			/// </summary>
			public float secLeft;

			public Response(DailyQuest[] dailyQuest, float secondsLeft)
			{
				this.dQuest = dailyQuest;
				this.secLeft = secondsLeft;
			}
		}
	}

	public class DailyQuestFinished : QuestFinished
	{
		public DailyQuestFinished() : base()
		{}
	}

	public class DailyQuestBattle : QuestBattle
	{
		public DailyQuestBattle() : base()
		{}
		
		/// <summary>
		/// Passes every argument straight to QuestBattle, so the reply is QuestBattle.Response with
		/// battle settings and stamina.
		/// </summary>
		public DailyQuestBattle(string stageID, string friendUnitId, House.Item[] battleItems, IRequestSubscriber<Response> subscriber):base(stageID, friendUnitId, battleItems, subscriber)
		{}
	}
}
