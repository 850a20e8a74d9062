/*
 * Groups experience thresholds by rarity string and converts an experience total or a level into
 * an Interval of level index and bounding thresholds. SetData appends thresholds in input order
 * without sorting. Both lookups assume each rarity's list is ascending, as List.BinarySearch
 * requires. The lookups index the dictionary directly, so an unknown rarity throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using EldeVio.Client;
using UnityEngine;
using BriteVel;

namespace DataBase
{
    public static class TenantLevel
    {
        static Dictionary<string, List<int>> raretyDic;

        public static void SetData(EldeVio.Client.TenantLevel[] tenantLevelArray)
        {
            raretyDic = new Dictionary<string, List<int>>();
            for (int i = 0, iMax = tenantLevelArray.Length; i < iMax; ++i)
            {
                var tenantLevel = tenantLevelArray[i];
                List<int> expList;
                if (!raretyDic.TryGetValue(tenantLevel.rare, out expList))
                {
                    expList = new List<int>();
                    raretyDic.Add(tenantLevel.rare, expList);
                }
                expList.Add(tenantLevel.exp);
            }
        }

        /// <summary>
        /// level holds a zero-based index into the rarity's threshold list, not the 1-based level
        /// that GetIntervalByLevel takes.
        /// </summary>
        public struct Interval
        {
            public int level;
            public int min;
            public int max;
            public Interval(int level, int min, int max)
            {
                this.level = level;
                this.min = min;
                this.max = max;
            }
        }

        public static Interval GetIntervalByExp(string rarety, int exp)
        {
            var tenantLevels = raretyDic[rarety];
            // On a miss, BinarySearch returns the complement of the insertion point; the next
            // lines recover that point and clamp it to the last index.
            int k = tenantLevels.BinarySearch(exp);
            if (k < 0)
            {
                k = -(k + 1);
                if (k >= tenantLevels.Count)
                {
                    k = tenantLevels.Count - 1;
                }
            }

            int max = tenantLevels[k];
            // With thresholds [100, 300, 600], exp 200 gives k 1 and Interval(1, 100, 300). Exp 50
            // gives Interval(0, 100, 100), because min reuses index 0. Exp 700 clamps to
            // Interval(2, 300, 600).
            if (exp < max || k >= (tenantLevels.Count - 1))
            {
                int j = k;
                if (j > 0)
                {
                    j--;
                }
                return new Interval(k, tenantLevels[j], max);
            }
            else
            {
                // Reached only when exp exactly equals a threshold below the last one; for
                // example, exp 300 moves on to Interval(2, 300, 600).
                k++;
                max = tenantLevels[k];
                return new Interval(k, tenantLevels[k - 1], max);
            }
        }
      

        public static Interval GetIntervalByLevel(string rarety, int level)
        {
            List<int> expArray = raretyDic[rarety];
            level -= 1;
            // The input level is 1-based and clamped. With [100, 300, 600], level 2 gives
            // Interval(1, 100, 300), level 0 or 1 gives Interval(0, 0, 100), and level 9 gives
            // Interval(2, 300, 600).
            level = Mathf.Min(expArray.Count - 1, Mathf.Max(0, level));
            int min = 0;
            if (level > 0)
            {
                min = expArray[level - 1];
            }
            return new Interval(level, min, expArray[level]);
        }


    }
}
