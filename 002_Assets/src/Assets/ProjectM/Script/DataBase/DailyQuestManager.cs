/*
 * Caches the server's daily quests and fetches them again only when the timer says the previous
 * list is due. The quests are also indexed by quest id. Data stays null until the first response,
 * so Update must have finished once before either getter is used.
 */
using System;
using BriteVel;
using EldeVio;
using EldeVio.House;
using EldeVio.Request;
using Root;
using Connection;
using UnityEngine;

namespace DataBase
{
    public static class DailyQuest
    {
        const string PREF_KEY = "dailyQuest";
        public static EldeVio.House.DailyQuest[] Data { get; private set; }
        private static TimerMemmory timer;
        /// <summary>
        /// Maps quest.id to its position in Data; it is cleared and rebuilt on every response.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, int> id2index;
        static DailyQuest()
        {
            id2index = new System.Collections.Generic.Dictionary<string, int>();
            timer = new TimerMemmory();
        }
        /// <summary>
        /// callback always runs: after the response when a refetch is due, otherwise at once with
        /// the cached data.
        /// </summary>
        public static void Update(Action callback)
        {
            if (timer.IsTime())
            {
                Net.Request(new DailyQuestData((response) =>
                {
                    id2index.Clear();
                    Data = response.dQuest;
                    for (int i = 0, count = Data.Length; i < count; i++)
                    {
                        var quest = Data[i];
                        var qId = quest.quest.id;
                        // Dictionary.Add throws on a repeated quest id, so the response must hold
                        // unique ids.
                        id2index.Add(qId, i);
                    }
                    // secLeft from the response sets when the next Update will fetch again.
                    timer.NextTimeAt(response.secLeft);
                    callback();
                }));
            }
            else
            {
                callback();
            }

        }
        public static EldeVio.House.DailyQuest GetDailyQuestById(string id)
        {
            // An id not in the current list throws KeyNotFoundException.
            return Data[id2index[id]];
        }
        public static EldeVio.House.DailyQuest GetCurrentQuest()
        {
            // The first entry counts as the current quest; an empty list throws here.
            return Data[0];
        }
    }

}
