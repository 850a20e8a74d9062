/*
 * Sends a QuestFinished request. In the callback passed with it, the response results are copied
 * into the House user data before the response goes to the caller.
 */
using UnityEngine;
using EldeVio.Request;
using EldeVio.House;

namespace Battle
{
	public class QuestFinishRequest {
		public QuestFinishRequest(string questId, string friendId,  QuestFinished.Statistics statistics, EldeVio.Battle.ItemStatistics itemStat, System.Action<QuestFinished.Response> callback) {
			Connection.Net.Request(new QuestFinished(questId, friendId, statistics, itemStat,(data) => {
				// Score and grade come from the response, and the elapsed time from the local
				// statistics.
				House.UserDataQuestProgress.AddFinishedQuest(new QuestProgress(questId, data.score, data.grade, statistics.timeElapsed));

				// Maou data and magic points change only when the response carries maou data.
				if (data.maouData != null)
				{
					House.UserDataMaou.SetData(data.maouData);
					House.UserDataMagic.SetMagicPoints(data.mp);
				}
				House.UserDataUser.SetExperiance(data.exp);
				House.UserDataResources.UpdateResource(UserResourceType.Gold, data.gold);
				House.UserDataResources.UpdateResource(UserResourceType.Diamond, data.diamonds);
				House.UserDataResources.UpdateResource(UserResourceType.Friend, data.frndPoint);
				House.UserDataResources.SetStamina (data.stamina);
				House.UserDataFriends.UpdateFriendCoolDown(friendId, data.friendCoolDown);

				// The caller's callback runs last, so it sees the already updated user data.
				callback(data);
			}));
		}
	}
}
