/*
 * Caches the server's endless battles and turns each one's countdown into a local end date. It
 * fetches again only once the soonest countdown has run out. One pass over the response fills Data
 * and both id-keyed lookups, and the getters rely on that pass having run.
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
    public static class EndlessBattle
    {
        const string PREF_KEY = "endlessBattle";

        private static TimerMemmory timer;
        private static System.Collections.Generic.Dictionary<string, int> id2index;
        /// <summary>
        /// End time per battle id, computed when the response arrived.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, DateTime> id2endDate;
        
        public static EldeVio.House.EndlessBattle[] Data { get; private set; }

        static EndlessBattle()
        {
            id2index = new System.Collections.Generic.Dictionary<string, int>();
            id2endDate = new System.Collections.Generic.Dictionary<string, DateTime>();

            timer = new TimerMemmory();

        }

        public static void Update(Action callback)
        {
            if (timer.IsTime())
            {
                Net.Request(new EndlessBattleData((response) =>
                {   
                    id2index.Clear();
                    id2endDate.Clear();

                    Data = response.endlessBattle;
                    // Starts at float.MaxValue so the loop keeps the smallest secLeft. With an
                    // empty list it stays at that value.
                    var nextTime = float.MaxValue;

                    // Read once so every battle's end date is measured from the same instant;
                    // DateTime.Now is local time.
                    var now = DateTime.Now;
                    for (int i = 0, count = Data.Length; i < count; i++)
                    {
                        var endlessBattle = Data[i];

                        var id = endlessBattle.id;

                        var secLeft = endlessBattle.secLeft;
                        id2endDate.Add(id, now.AddSeconds(secLeft));

                        // Dictionary.Add throws if two battles share an id.
                        id2index.Add(id, i);

                        // Example: secLeft values 300, 120 and 900 leave nextTime at 120. The next
                        // fetch is then due when the earliest battle ends.
                        if (secLeft < nextTime)
                        {
                            nextTime = secLeft;
                        }
                    }
                    timer.NextTimeAt(nextTime);
                    callback();
                }));
            }
            else
            {
                callback();
            }

        }
        public static EldeVio.House.EndlessBattle GetEndlessBattleById(string id)
        {
            return Data[id2index[id]];
        }
        public static DateTime GetEndDate(string endlessId)
        {
            // Unknown ids throw KeyNotFoundException.
            return id2endDate[endlessId];
        }
    }

}
