/*
 * Stores the Maou record from SetData, gives callers a Clone of it, and exposes its stamina
 * maximum.
 */
using EldeVio.House;

namespace House
{
    public static class UserDataMaou
    {
        private static Maou maouData;
        public static Maou Maou { get { return maouData.Clone(); } }
        public static int MaxStamina { get { return maouData.staminaMax; } }

        public static void SetData(Maou maou)
        {
            maouData = maou;
        }
    }
}
