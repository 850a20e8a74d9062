/*
 * Records house progress as bit flags in one PlayerPrefs integer, reading and writing PlayerPrefs
 * on every access.
 */
using UnityEngine;

namespace Root
{
    public static class UserProgress
    {
        [System.Flags]
        public enum HouseProgress
        {
            NONE            = 0,

            Maou            = 1,

            LastStage       = 4,            
            TutorialComplete= 8,
            
            HotelRoom       = 16,
            HotelRoomEdit   = 32,
            
            HotelFusion     = 64,

            HotelLaunge     = 128,
            HotelSell       = 256,
        }

        const string KEY = "progress";

        static HouseProgress Progress 
        {
            get{ return (HouseProgress)PlayerPrefs.GetInt(KEY, 0); }
            set{ PlayerPrefs.SetInt(KEY, (int)value); }
        }

        public static void CommiteProgress(HouseProgress progress)
        {
            // OR keeps earlier steps: Maou (1) followed by HotelRoom (16) stores 17.
            Progress |= progress;
        }

        public static bool IsFinished(HouseProgress value)
        {
            // True if any of the given bits is set: with 17 stored, HotelRoom|HotelSell counts as
            // finished, while NONE never does.
            return (Progress & value) != 0;
        }

        public static void ClearProgress()
        {
            PlayerPrefs.DeleteKey(KEY);
        }
    }
}
