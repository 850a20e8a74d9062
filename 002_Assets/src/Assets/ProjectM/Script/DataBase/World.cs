/*
 * Loads a world made of maps, countries and quests and keeps the map array for index-based access.
 * It also flattens the world into lookups by country id, by quest id, and from quest id to its
 * country id. Index getters follow array positions, while id getters use the dictionaries built by
 * SetData.
 */
using System.Collections.Generic;
using EldeVio.House;
using UnityEngine;
using BriteVel;

namespace DataBase
{
    public static class World
    {
        static Map[] maps;
        static Dictionary<string, Quest> questDic;
        static Dictionary<int, Country> countryDic;
        static Dictionary<string, int> questIdToCountry;
        public static void SetData(Map[] mapArray)
        {
            questIdToCountry = new Dictionary<string, int>();
            questDic = new Dictionary<string, Quest>();
            // The array itself is kept, so GetAllCountries and GetQuests follow its order.
            maps = mapArray;
            countryDic = new Dictionary<int, Country>();
            for (int i = 0, iMax = mapArray.Length; i < iMax; ++i)
            {
                Map map = mapArray[i];
                Country[] countries = map.countries;
                for (int j = 0, jMax = countries.Length; j < jMax; ++j)
                {
                    Country country = countries[j];
                    var quests = country.quests;
                    // Dictionary.Add throws on a repeated id, so country ids and quest ids must
                    // each be unique across all maps.
                    countryDic.Add(country.id, country);
                    for (int k = 0, kMax = quests.Length; k < kMax; ++k)
                    {
                        Quest quest = quests[k];
                        questDic.Add(quest.id, quest);
                        questIdToCountry.Add(quest.id, country.id);
                    }
                }
            }
        }
        public static Country[] GetAllCountries(int mapIndex)
        {
            return maps[mapIndex].countries;
        }
        public static Quest[] GetQuests(int mapIndex, int countryIndex)
        {
            return maps[mapIndex].countries[countryIndex].quests;
        }
        
        public static Quest GetQuest(string questId)
        {
            return questDic[questId];
        }

        /// <summary>
        /// The argument is looked up as a quest id; for example, a quest listed under country 3
        /// returns country 3's record.
        /// </summary>
        public static Country GetCountry(string stageId)
        {
            return countryDic[questIdToCountry[stageId]];
        }
        public static Country GetCountry(int countryId)
        {
            return countryDic[countryId];
        }

       
    }
}
