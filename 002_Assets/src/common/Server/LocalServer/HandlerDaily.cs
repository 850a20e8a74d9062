/*
 * Serves the daily content kept in LocalData: the seven-present login cycle, a week view of that
 * cycle, the news list and the weekday quests. Both daily handlers call Receive, so whichever is
 * asked first on a day sends the present to the mailbox, and the other then sends nothing. Quest
 * and news answers are rebuilt on each request from today's weekday.
 */
using System;
using EldeVio.House;
using EldeVio.Request;
using PresentData = EldeVio.House.PresentData;

namespace Connection.LocalServer
{
	/// <summary>
	/// The daily present: once a day the next present of a seven-day cycle goes to the mailbox.
	/// </summary>
	public class HandlerDailyPresent : HandlerGeneric<DailyPresent>
	{
		public override object Handle(DailyPresent request)
		{
			Receive();
			// A present is flagged received when its position is below DailyDay: with DailyDay 3,
			// days 1 to 3 are true and days 4 to 7 false.
			return request.BuildResponseData(new DailyPresentData(LocalData.SecondsToNextDay(), LocalData.DailyPresents, Array.ConvertAll(LocalData.DailyPresents, p => Array.IndexOf(LocalData.DailyPresents, p) < LocalData.DailyDay)));
		}

		public static PresentData[] BuildDailyPresents()
		{
			return new PresentData[] {
				new PresentData(0, PresentData.PresentType.Coins, "0", 100, "Day 1", string.Empty),
				new PresentData(0, PresentData.PresentType.Item, "001", 1, "Day 2", string.Empty),
				new PresentData(0, PresentData.PresentType.Diamonds, "0", 1, "Day 3", string.Empty),
				new PresentData(0, PresentData.PresentType.Furniture, HandlerGameData.furnitureID[0], 1, "Day 4", string.Empty),
				new PresentData(0, PresentData.PresentType.Coins, "0", 300, "Day 5", string.Empty),
				new PresentData(0, PresentData.PresentType.Tenant, HandlerGameData.rarety[0], 1, "Day 6", string.Empty),
				new PresentData(0, PresentData.PresentType.Diamonds, "0", 3, "Day 7", string.Empty)
			};
		}

		// Today's present, if the player has not had it yet (none otherwise), sent to the mailbox.
		public static PresentData[] Receive()
		{
			// DailyNext starts at DateTime's default value, so the first call always gives a
			// present; after that it holds the next midnight.
			if (DateTime.Now < LocalData.DailyNext)
			{
				return new PresentData[0];
			}
			// DailyDay wraps only here, before use. After day 7 it stays at 7, with every day
			// shown as received, until the next present, which is day 1 again: DailyDay becomes 0
			// and then 1.
			LocalData.DailyDay %= LocalData.DailyPresents.Length;
			PresentData present = LocalData.DailyPresents[LocalData.DailyDay++];
			LocalData.DailyNext = DateTime.Today.AddDays(1);
			// The caller gets the mailbox copy with its new id, not the template from the cycle.
			return new[] { LocalData.Send(present.t, present.typeId, present.q, present.sub) };
		}
	}

	/// <summary>
	/// The newer daily data: the same daily present, with the week's presents and what was just sent.
	/// </summary>
	public class HandlerDailyUpdate : HandlerGeneric<DailyUpdate>
	{
		public override object Handle(DailyUpdate request)
		{
			PresentData[] sent = HandlerDailyPresent.Receive();
			DailyData.Presents.Data[] week = new DailyData.Presents.Data[LocalData.DailyPresents.Length];
			for (int i = 0; i < week.Length; i++)
			{
				// Days are numbered from 1; with DailyDay 3, the remaining count below is 7 - 3 =
				// 4.
				week[i] = new DailyData.Presents.Data(i < LocalData.DailyDay, i + 1, LocalData.DailyPresents[i]);
			}
			return request.BuildResponseData(new DailyData(LocalData.SecondsToNextDay(), new DailyData.Presents(week, week.Length - LocalData.DailyDay, week, sent)));
		}
	}

	/// <summary>
	/// The news: today's daily quests and the endless battles that are on.
	/// </summary>
	public class HandlerDailyNews : HandlerGeneric<EldeVio.Request.DailyNews>
	{
		public override object Handle(EldeVio.Request.DailyNews request)
		{
			DailyQuest[] quests = HandlerDailyQuestData.Today();
			// Quests come first, then endless battles, and the ids run on through both: one quest
			// and two battles give ids 0, 1 and 2.
			EldeVio.House.DailyNews.Data[] news = new EldeVio.House.DailyNews.Data[quests.Length + LocalData.EndlessBattles.Length];
			for (int i = 0; i < news.Length; i++)
			{
				news[i] = i < quests.Length ? new EldeVio.House.DailyNews.Data(i, quests[i].quest.title, quests[i].quest.desc, null, null)
					: new EldeVio.House.DailyNews.Data(i, LocalData.EndlessBattles[i - quests.Length].title, LocalData.EndlessBattles[i - quests.Length].desc, null, null);
			}
			return request.BuildResponseData(new EldeVio.House.DailyNews(news));
		}
	}

	/// <summary>
	/// The daily quests: one for each weekday, on until midnight.
	/// </summary>
	public class HandlerDailyQuestData : HandlerGeneric<DailyQuestData>
	{
		public override object Handle(DailyQuestData request)
		{
			return request.BuildResponseData(new DailyQuestData.Response(Today(), LocalData.SecondsToNextDay()));
		}

		public static DailyQuest[] Today()
		{
			// DayOfWeek counts Sunday as 0, which matches the day index each quest was built with.
			return Array.FindAll(LocalData.DailyQuests, q => q.dropItem.weekDay == (int)DateTime.Today.DayOfWeek);
		}

		public static DailyQuest[] BuildDailyQuests()
		{
			// LocalData's static fields are initialized in order, with Master before DailyQuests,
			// which this read depends on; the modulo below also needs at least one enemy.
			EldeVio.Battle.Unit[] enemies = LocalData.Master.enemies.enemy;
			DailyQuest[] quests = new DailyQuest[7];
			for (int day = 0; day < quests.Length; day++)
			{
				// Each quest pairs two enemies three places apart: with five enemies, day 4 uses
				// enemies 4 and (4 + 3) % 5 = 2.
				Quest quest = new Quest("d0" + day, null, 0, new string[] { enemies[day % enemies.Length].id, enemies[(day + 3) % enemies.Length].id }, 2, 4,
					(DayOfWeek)day + " quest", "The quest of the day", "Gold and a candy", "Gold", new Quest.Reward(1, 200, 80), new Quest.Reward(0, 100, 40));
				quests[day] = new DailyQuest(quest, "japan", new DailyQuest.DropItem(day, Item.UniqKey.Candy, 1));
			}
			return quests;
		}
	}
}
