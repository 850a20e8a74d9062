/*
 * Stores tutorial records in a dictionary keyed by id, filled by SetData and read by id or listed
 * as ids.
 */
using BriteVel;
using EldeVio.Client;
using System.Collections.Generic;
using UnityEngine;

namespace DataBase
{
    public static class Tutorial
    {
        static Dictionary<string, EldeVio.Client.Tutorial> tutDic;
        public static void SetData(EldeVio.Client.Tutorial[] tutorials)
        {
            tutDic = new Dictionary<string, EldeVio.Client.Tutorial>();
            for (int i = 0, iMax = tutorials.Length; i < iMax; ++i)
            {
                var tutorial = tutorials[i];
                // Dictionary.Add throws ArgumentException on a repeated id, leaving the rows
                // before it stored.
                tutDic.Add(tutorial.id, tutorial);
            }
        }

        public static EldeVio.Client.Tutorial GetTutorial(string id)
        {
            // Throws KeyNotFoundException for an unknown id.
            return tutDic[id];
        }
        public static string[] GetAllIds()
        {
            // The ids are copied into a new array sized to Count, in the dictionary's enumeration
            // order.
            string[] ids = new string[tutDic.Count];
            int i = 0;
            foreach (KeyValuePair<string, EldeVio.Client.Tutorial> kvp in tutDic)
            {
                ids[i] = kvp.Key;
                i++;
            }
            return ids;
        }
    }
}
