/*
 * Indexes the gacha definitions by type and also keeps the array as received. SetData must run
 * before GetGacha.
 */
using UnityEngine;
using System.Collections.Generic;
using EldeVio.House;

namespace DataBase
{
    public static class Gacha
    {
        static Dictionary<EldeVio.House.Gacha.Type, EldeVio.House.Gacha> gachaDict;
        public static EldeVio.House.Gacha[] Gachas { get; private set; }

        public static void SetData(EldeVio.House.Gacha[] gachas)
        {
            gachaDict = new Dictionary<EldeVio.House.Gacha.Type, EldeVio.House.Gacha>();
            Gachas = gachas;

            for (int i = 0; i < gachas.Length; i++)
            {
                // Dictionary.Add throws if two gachas share a type.
                gachaDict.Add(gachas[i].type, gachas[i]);
            }
        }

        public static EldeVio.House.Gacha GetGacha(EldeVio.House.Gacha.Type type)
        {
            // A type with no entry throws KeyNotFoundException.
            return gachaDict[type];
        }
    }
}
