/*
 * Sends a quest-finished request to the server and, when the response arrives, writes its results
 * into the local user data before handing the response to the caller. Constructing any subclass is
 * what sends the request. The generic parameter picks which request type is created, and the
 * single abstract method picks where quest progress is recorded, regular or daily. The response
 * handler runs after construction, so the subclass override is in place by the time it is called.
 */
using System;
using EldeVio.Battle;
using EldeVio.House;
using EldeVio.Request;
using House;
using UnityEngine;

namespace Battle
{
    public abstract class QuestFinishRequest<T> where T : QuestFinished, new()
    {
        protected abstract void RegisterQuestProgress(QuestProgress progress);

        public QuestFinishRequest(string questId,
                                  string friendId,
                                  QuestFinished.Statistics statistics,
                                  EldeVio.Battle.ItemStatistics itemStat,
                                  Action<QuestFinished.Response> callback)
        {
            // A fresh request object is filled from the constructor arguments; questId travels as
            // the stage id.
            T requestQuestFinish = new T();

            requestQuestFinish.friendId = friendId;
            requestQuestFinish.stageId = questId;
            requestQuestFinish.stats = statistics;
            requestQuestFinish.itemStat = itemStat;


            // The handler records progress first and then updates the user stores. It calls the
            // caller's callback last, so the callback already sees the updated user data.
            requestQuestFinish.SetSubscriber(
                (response) =>
                {
                    RegisterQuestProgress(new QuestProgress(questId,
                                                            response.score,
                                                            response.grade,
                                                            statistics.timeElapsed));

                    // Maou data and magic points are applied together and only when the response
                    // carries maou data; otherwise both stay as they were.
                    if (response.maouData != null)
                    {
                        UserDataMaou.SetData(response.maouData);
                        UserDataMagic.SetMagicPoints(response.mp);
                    }

                    UserDataUser.SetExperiance(response.exp);
                    UserDataResources.UpdateResource(UserResourceType.Gold, response.gold);
                    UserDataResources.UpdateResource(UserResourceType.Diamond, response.diamonds);
                    UserDataResources.UpdateResource(UserResourceType.Friend, response.frndPoint);
                    UserDataResources.SetStamina(response.stamina);
                    UserDataFriends.UpdateFriendCoolDown(friendId, response.friendCoolDown);

                    callback(response);
                }
            );

            // The request goes out before the constructor returns, so there is no separate send
            // step.
            Connection.Net.Request(requestQuestFinish);
        }
    }

    public class QuestFinishRequestRegular : QuestFinishRequest<QuestFinished>
    {
        public QuestFinishRequestRegular(string questId,
                                  string friendId,
                                  QuestFinished.Statistics statistics,
                                  EldeVio.Battle.ItemStatistics itemStat,
                                  Action<QuestFinished.Response> callback)
                                  : base(questId, friendId, statistics, itemStat, callback)
        {}

        protected override void RegisterQuestProgress(QuestProgress progress)
        {
            UserDataQuestProgress.AddFinishedQuest(progress);
        }
    }

    public class QuestFinishRequestDaily : QuestFinishRequest<DailyQuestFinished>
    {
        public QuestFinishRequestDaily(string questId,
                                  string friendId,
                                  QuestFinished.Statistics statistics,
                                  EldeVio.Battle.ItemStatistics itemStat,
                                  Action<QuestFinished.Response> callback)
                                  : base(questId, friendId, statistics, itemStat, callback)
        { }

        protected override void RegisterQuestProgress(QuestProgress progress)
        {
            UserDataDailyQuestProgress.AddFinishedQuest(progress);
        }
    }
}
