/*
 * Maps unit records by id for lookup, with SetData replacing the whole table.
 */
using System.Collections.Generic;
using EldeVio.Battle;
using UnityEngine;
using BriteVel;

namespace DataBase
{
    /// <summary>
    /// Static fields are separate for each T, so data loaded through Units&lt;A&gt;.SetData is not
    /// visible through Units&lt;B&gt;.GetUnit.
    /// </summary>
    public static class Units<T>where T : IMonoProxyListener
    {
        static Dictionary<string, EldeVio.Battle.Unit> dic;
        public static EldeVio.Battle.Unit GetUnit(string id)
        {
            return dic[id];
        }
        public static void SetData(EldeVio.Battle.Unit[] units)
        {

            dic = new Dictionary<string, EldeVio.Battle.Unit>();
            for (int i = 0; i < units.Length; ++i)
            {
                dic.Add(units[i].id,units[i]);
            }
        }
    }
}
