/*
 * Stores the FB share cooldown given to SetData. CanShareOnFb reports sharing as allowed only
 * while that value is zero or below, which also holds before SetData runs, since the field starts
 * at 0.
 */
using EldeVio.House;
using UnityEngine;

namespace DataBase
{
    public class SocialShare:MonoBehaviour
    {
        public static void SetData(EldeVio.House.SocialShare socialShare)
        {
            fbShareCooldown = socialShare.FBCooldown;
        }

        static float fbShareCooldown;

        public static bool CanShareOnFb()
        {
            if (fbShareCooldown>0f)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

    }
}
