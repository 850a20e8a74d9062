/*
 * Keeps the player's account id in PlayerPrefs, cached in a static field, and registers new
 * accounts with the server. RequestNewUser sends its request on construction, and the response
 * stores the returned id before running the caller's callback. DeleteUser removes the id along
 * with the progress, tutorial, daily present and language records.
 */
using UnityEngine;
using BriteVel;
using EldeVio;
using EldeVio.Client;
using EldeVio.Request;

namespace Root
{
    public static class User
    {
        const string PLAYER_PREF_USER_ID = "uid";

        static string UserID = null;

        public static string GetUserID()
        {
            if(UserID == null)
            {
                // Read once and then cached. After DeleteUser resets the cache, the next call
                // reads PlayerPrefs again.
                UserID = PlayerPrefs.GetString(PLAYER_PREF_USER_ID, string.Empty);
            }

            return UserID;
        }

        public static bool IsNew()
        {
            // Checks the stored key, not the cache, so a user set by SetUserID stops counting as
            // new at once.
            return !PlayerPrefs.HasKey(PLAYER_PREF_USER_ID);
        }

        static void SetUserID(string userID)
        {
            PlayerPrefs.SetString(PLAYER_PREF_USER_ID, userID);
            UserID = userID;
        }

        public static void DeleteUser()
        {
            PlayerPrefs.DeleteKey(PLAYER_PREF_USER_ID);
            ClearPrefsData();
            UserID = null;
        }

        public static void ClearPrefsData()
        {
            UserProgress.ClearProgress();
            House.UserDataTutorial.DeletePlayerPrefRecord();
            House.UserDataDailyPresent.ClearPrefs();
            UserSettings.DeleteLanguageSettings();
        }

        public class RequestNewUser : IRequestSubscriber<NewUser.Response>
        {
            System.Action callback;

            public RequestNewUser(string userName, Language language, System.Action callback)
            {
                this.callback = callback;

                Connection.Net.Request(new NewUser(userName, language, this));
            }

            void IRequestSubscriber<NewUser.Response>.Callback(NewUser.Response data)
            {
                User.SetUserID(data.userId);
                callback.Invoke();
            }
        }
    }
}
