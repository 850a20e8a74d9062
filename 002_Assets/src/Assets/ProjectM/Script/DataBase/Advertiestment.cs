/*
 * Decides whether rewarded-ad buttons are offered. It checks a two-slot cooldown table filled from
 * AdClick settings and whether Unity Ads reports an ad ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using EldeVio.House;

namespace DataBase
{
    public class Advertiestment : MonoBehaviour
    {
        /// <summary>
        /// Slot 0 gates the main-menu ad and slot 1 the battle-continue ad. Both start at 0, so
        /// each is open until SetData writes a nonzero value.
        /// </summary>
        static float[] adWatchCooldown = new float[2];
        /// <summary>
        /// adClick may hold at most two entries. With fewer, the slots not written keep their
        /// earlier values.
        /// </summary>
        public static void SetData(AdClick[] adClick)
        {
            for (int i = 0; i < adClick.Length; i++)
            {
                adWatchCooldown[i] = adClick[i].Cooldown;
            }
        }
        public static bool CanWatchMainMenu()
        {
            return adWatchCooldown[0] == 0.0f && Advertisement.IsReady();
        }
        public static bool CanWatchBattleContinue()
        {
            return adWatchCooldown[1] == 0.0f && Advertisement.IsReady();
        }
        /// <summary>
        /// Only readiness is checked here; no cooldown slot applies.
        /// </summary>
        public static bool CanWatchDoubleCouns()
        {
            return Advertisement.IsReady();
        }

    }
}
