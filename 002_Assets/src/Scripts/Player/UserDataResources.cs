/*
 * Holds the player's currencies and stamina in one Resources value and pushes it to subscribers
 * through a publisher after most changes. Stamina regenerates locally: a timestamp marks when the
 * current partial recovery began. UpdateStamina turns the time passed into whole stamina points
 * using StaminaRecoveryInterval, capped by the Maou's stamina maximum. Server responses overwrite
 * local values, and a nested listener saves every published Resources as JSON in PlayerPrefs.
 * UpdateStamina relies on InitResources and SetStaminaRecoveryInterval having set the timestamp
 * and interval.
 */
using BriteVel;
using EldeVio.House;
using EldeVio.Request;
using System;
using LitJson;
using UnityEngine;
using Resources = EldeVio.House.Resources;

namespace House
{
    public static class UserDataResources
    {
        static PublisherMass<Resources> publisher = new PublisherMass<Resources>();
        public static int StaminaRecoveryInterval { get; private set; }
        static DateTime staminaUpdateTimeStamp;
        static Resources resources;

        /// <summary>
        /// Runs once, on first use of the class and after the field initializers, so the publisher
        /// already exists when the listener subscribes to it.
        /// </summary>
        static UserDataResources()
        {
            new DifferenceListener();
        }
        
        public static void SetStaminaRecoveryInterval(int staminaRecoveryInterval)
        {
            StaminaRecoveryInterval = staminaRecoveryInterval;
        }

        public static void InitResources(Resources initResources)
        {
            resources = initResources;
            // Backdates the timestamp by the time the server says has already passed, so recovery
            // resumes where it left off; e.g. milliElapsed 20000 puts it 20 seconds in the past.
            staminaUpdateTimeStamp = DateTime.UtcNow.AddMilliseconds(-initResources.stamina.milliElapsed);
            PublishEvent();
        }

        #region Stamina
        public static void SetStamina(Resources.Stamina stamina)
        {
            SetStamina(stamina.stamina, stamina.milliElapsed);
        }

        public static void SetStaminaMax()
        {
            SetStamina(UserDataMaou.MaxStamina, 0);
        }

        public static bool HasMaxStamina()
        {
            return resources.stamina.stamina >= UserDataMaou.MaxStamina;
        }

        /// <summary>
        /// Clamps the new value to the Maou maximum. The change test compares the requested,
        /// unclamped value with the old one, so a recovery at full stamina still resets the
        /// timestamp and publishes. An unchanged value only records the elapsed time.
        /// </summary>
        private static void SetStamina(int stamina, int millisecondsElapsed)
        {
            int oldStamina = resources.stamina.stamina;

            int newStamina = Mathf.Min(stamina, UserDataMaou.MaxStamina);
            resources.stamina = new Resources.Stamina(newStamina, millisecondsElapsed);
            if (stamina != oldStamina)
            {
                staminaUpdateTimeStamp = DateTime.UtcNow.AddMilliseconds(-millisecondsElapsed);
                PublishEvent();
            }
        }

        /// <summary>
        /// Returns true when at least one point was recovered. Example: an interval of 60000 ms and
        /// 150000 ms since the timestamp give 2.5, so 2 points are added and 30000 ms carry over by
        /// moving the timestamp 30 seconds back. With less than one interval passed, only the
        /// elapsed time is stored and nothing is published.
        /// </summary>
        public static bool UpdateStamina()
        {
            double totalMillisecondsElapsed = (DateTime.UtcNow - staminaUpdateTimeStamp).TotalMilliseconds;
            double totalStamina = totalMillisecondsElapsed / StaminaRecoveryInterval;

            int staminaRecovered = Mathf.FloorToInt((float)totalStamina);
            if (staminaRecovered == 0)
            {
                SetStamina(resources.stamina.stamina, (int)totalMillisecondsElapsed);
                return false;
            }

            int millisecondsLeft = Mathf.FloorToInt((float)(totalStamina - staminaRecovered) * StaminaRecoveryInterval);
            SetStamina(resources.stamina.stamina + staminaRecovered, millisecondsLeft);
            return true;
        }

        class RequestRefillStamina : IRequestSubscriber<StaminaRefill.Response>
        {
            Action<bool> callback;
            public RequestRefillStamina()
            {
                SendRequest();
            }

            public RequestRefillStamina(Action<bool> callback)
            {
                this.callback = callback;
                SendRequest();
            }

            void SendRequest()
            {
                Connection.Net.Request(new StaminaRefill(this));
            }

            /// <summary>
            /// On success the server's diamond count replaces the local one and stamina is filled
            /// to the maximum; the optional callback then gets the outcome.
            /// </summary>
            public void Callback(StaminaRefill.Response data)
            {
                bool result = data.result == StaminaRefill.Response.Result.Success;
                if (result)
                {
                    UserDataResources.UpdateResource(UserResourceType.Diamond, data.diamond);
                    UserDataResources.SetStaminaMax();
                }
                if (callback != null) { callback(result); }
            }
        }

        public static void RefillStaminaByDiamond(Action<bool> callback)
        {
            // With no diamond, no request is sent and the callback is never called.
            if (IsEnougth(UserResourceType.Diamond, 1))
            {
                new RequestRefillStamina(callback);
            }
        }

        #endregion
        
        public static void UpdateResource(UserResourceType resourceType, int value)
        {
            switch (resourceType)
            {
                case UserResourceType.Diamond:
                    resources.diamonds = value;
                    break;
                case UserResourceType.Friend:
                    resources.friend = value;
                    break;
                case UserResourceType.Gold:
                    resources.gold = value;
                    break;
            }
            // UpdateStamina publishes by itself when it recovers points, so publishing here only
            // when it returns false gives subscribers one event either way. A Stamina type changes
            // nothing in the switch but still triggers the stamina refresh.
            if (!UpdateStamina())
            {
                PublishEvent();
            }
        }

        /// <summary>
        /// Unlike UpdateResource, this neither refreshes stamina nor publishes, so subscribers and
        /// the saved PlayerPrefs copy lag until the next publish. The Stamina type is ignored.
        /// </summary>
        public static void IncrementResource(UserResourceType resourceType, int value)
        {
            switch (resourceType)
            {
                case UserResourceType.Diamond:
                    resources.diamonds += value;
                    break;
                case UserResourceType.Friend:
                    resources.friend += value;
                    break;
                case UserResourceType.Gold:
                    resources.gold += value;
                    break;
            }
        }

        public static int GetResource(UserResourceType resourceType)
        {
            switch (resourceType)
            {
                case UserResourceType.Diamond:
                    return resources.diamonds;
                case UserResourceType.Friend:
                    return resources.friend;
                case UserResourceType.Gold:
                    return resources.gold;
                default:
                    return 0;
            }
        }

        public static Resources.Stamina GetResourceStamina()
        {
            return resources.stamina;
        }

        /// <summary>
        /// Stamina is checked against the cached count, without running UpdateStamina first.
        /// </summary>
        public static bool IsEnougth(UserResourceType resourceType, int value)
        {
            switch (resourceType)
            {
                case UserResourceType.Diamond:
                    return resources.diamonds >= value;
                case UserResourceType.Friend:
                    return resources.friend >= value;
                case UserResourceType.Gold:
                    return resources.gold >= value;
                case UserResourceType.Stamina:
                    return resources.stamina.stamina >= value;
                default:
                    return false;
            }
        }

        #region Publishers

        /// <summary> Resources is a struct, use if to listen, not this method</summary>
        public static void Subscribe(ISubscriberDataOnly<Resources> subscriber)
        {
            UserDataResources.publisher.Add(subscriber);
        }
        /// <summary> Resources is a struct, use if to listen, not this method</summary>
        public static void UnSubscribe(ISubscriberDataOnly<Resources> subscriber)
        {
            UserDataResources.publisher.Remove(subscriber);
        }
        /// <summary> Resources is a struct, use if to listen, not this method</summary>
        public static void PublishEvent()
        {
            publisher.Send(resources);
        }

        #endregion

        public static Resources GetAllRecources()
        {
            return resources;
        }

        // for log out purpose

        public static void ClearPlayerPrefData()
        {
            DifferenceListener.Clear();
        }

        /// <summary>
        /// Created once by the static constructor. It reads the previous session's saved Resources
        /// and listens to InitHouse only when such a record exists, and only until its first event.
        /// It overwrites the saved copy with each published Resources.
        /// </summary>
        class DifferenceListener : ISubscriberDataOnly<bool>, ISubscriberDataOnly<Resources>
        {
            const string PREF_KEY = "userDataResources";

            bool isPrevRecordExist;
            Resources prevResources;
            public DifferenceListener()
            {
                var oldResourcesString = PlayerPrefs.GetString(PREF_KEY, string.Empty);
                isPrevRecordExist = !string.IsNullOrEmpty(oldResourcesString);
                if (isPrevRecordExist)
                {
                    prevResources = JsonMapper.ToObject<Resources>(oldResourcesString);
                    InitHouse.Subscribe(this);
                }
                UserDataResources.Subscribe(this);
                // Saved right away so the stored record matches the current state even before the
                // first publish.
                SaveCurrentResources(UserDataResources.GetAllRecources());
            }

            void ISubscriberDataOnly<Resources>.Event(Resources eventData)
            {
                SaveCurrentResources(eventData);
            }

            void ISubscriberDataOnly<bool>.Event(bool eventData)
            {
                if (UserDataResources.resources.friend != prevResources.friend)
                {
                }
                InitHouse.UnSubscribe(this);
            }

            void SaveCurrentResources(Resources resources)
            {
                PlayerPrefs.SetString(PREF_KEY, JsonMapper.ToJson(resources));
            }
            // for log out purpose
            public static void Clear()
            {
                // Deletes the saved snapshot; the listener keeps saving on later publishes.
                PlayerPrefs.DeleteKey(PREF_KEY);
            }
        }
    }
}
