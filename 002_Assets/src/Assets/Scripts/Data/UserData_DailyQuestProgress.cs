/*
 * Keeps, for each quest id, the best grade and score recorded for daily quests in one static
 * dictionary that every method shares. SetProgress rebuilds the table and sends each entry through
 * AddFinishedQuest, which merges a repeated id by keeping the higher grade and the higher score.
 * GetDailyQuestData walks the daily quest table in DataBase and pairs each quest with its stored
 * progress, or with a zeroed placeholder when none is stored. IsFinished counts a quest as cleared
 * only when its grade is above zero.
 */
namespace House
{
	using EldeVio.House;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// Store the currnet progress of the daily quest
	/// </summary>
	public static class UserDataDailyQuestProgress
	{
		#region const

		#endregion

		#region static.public


		// - var -

		static private Dictionary<string/* questID */, EldeVio.House.QuestProgress> staticQuestsProgress = new Dictionary<string, QuestProgress>();

		public static void SetProgress(QuestProgress[] questProgress)
		{
			// A new dictionary replaces the old one, so progress stored before this call is
			// dropped rather than merged.
			staticQuestsProgress = new Dictionary<string/* questID */, EldeVio.House.QuestProgress>();
			for (int i = 0, imax = questProgress.Length; i < imax; i++)
			{
				AddFinishedQuest(questProgress[i]);
			}
		}

		public static void AddFinishedQuest(QuestProgress questProgress)
		{
			if (!staticQuestsProgress.ContainsKey(questProgress.questId))
			{
				staticQuestsProgress.Add(questProgress.questId, questProgress);
			}
			else
			{
				var preValue = staticQuestsProgress[questProgress.questId];
				// Merges field by field, so the two bests can come from different runs: a stored
				// grade 3 with score 500 and an incoming grade 2 with score 800 end up as grade 3
				// with score 800.
				if (preValue.grade > questProgress.grade) questProgress.grade = preValue.grade;
				if (preValue.score > questProgress.score) questProgress.score = preValue.score;

				staticQuestsProgress[questProgress.questId] = questProgress;
			}
		}

		// - get -

		/// <summary> Get the stored progress of a quest </summary> 
		public static QuestProgress GetQuestProgress(string questId)
		{
			if (staticQuestsProgress.ContainsKey(questId)) return staticQuestsProgress[questId];
			// A missing id returns the default of QuestProgress here, whereas GetDailyQuestData
			// builds an explicit placeholder instead.
			return default(QuestProgress);
		}

		public static UserDataQuestProgress.QuestData[] GetDailyQuestData()
		{
			var dailyQuest = DataBase.DailyQuest.Data;
			var questList = new List<UserDataQuestProgress.QuestData>();
			for (int i = 0, imax = dailyQuest.Length; i < imax; i++)
			{
				var data = dailyQuest[i];
				QuestProgress progress;
				if (!staticQuestsProgress.TryGetValue(data.quest.id, out progress))
				{
					// Quests with no stored entry still appear in the result, each paired with a
					// new progress built from its id and fixed starting values.
					progress = new QuestProgress(data.quest.id, 0, -1, 0);
				}
				questList.Add(new UserDataQuestProgress.QuestData(data.quest, progress));
			}
			return questList.ToArray();
		}

		/// <summary> Check if a stage is already cleared </summary> 
		public static bool IsFinished(string stageID)
		{
			// An entry that exists but has grade 0 or below still counts as not cleared.
			return staticQuestsProgress.ContainsKey(stageID) && staticQuestsProgress[stageID].grade > 0;
		}

		#endregion
	}
}
