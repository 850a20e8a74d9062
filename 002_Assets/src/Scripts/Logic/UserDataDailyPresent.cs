/*
 * Caches the daily present data in PlayerPrefs as JSON together with its next-update time, and
 * decides when to fetch it again. Update compares that time with now. When it is due, a
 * DailyPresentRequest subscribes to the house init event and sends the request; the reply is
 * stored and then the callback runs. When the init event fires, the request unsubscribes and shows
 * news and the present popup. ClearPrefs drops both the stored copy and the in-memory copy.
 */
using System;
using BriteVel;
using LitJson;
using EldeVio.House;
using EldeVio.Request;
using MaisonGUI;
using UnityEngine;

namespace House
{
    public static class UserDataDailyPresent {
        private struct DataStamp {
            /// <summary>
            /// Local time encoded with ToBinary; the default 0 decodes to DateTime.MinValue, so an
            /// empty stamp is always due.
            /// </summary>
            public long nextUpdate;
            public DailyPresentData presentData;

            public DataStamp(long nextUpdate, DailyPresentData presentData) {
                this.nextUpdate = nextUpdate;
                this.presentData = presentData;
            }
        }

        const string PREF_KEY = "DailyPresent";

        private static DataStamp curData;

        static UserDataDailyPresent() {
            string json = PlayerPrefs.GetString(PREF_KEY, string.Empty);
            if (!string.IsNullOrEmpty(json)) {
                curData = JsonMapper.ToObject<DataStamp>(json);
            } else {
                curData = new DataStamp();
            }
        }

        public static void Update(System.Action callback) {
            DateTime next = DateTime.FromBinary(curData.nextUpdate);

            if (next < DateTime.Now) {
                new DailyPresentRequest(callback);
            } else {
                callback.Invoke();
            }
        }

        class DailyPresentRequest : ISubscriberDataOnly<bool>, IRequestSubscriber<DailyPresentData> {
            private System.Action callback;

            public DailyPresentRequest(System.Action callback) {
                this.callback = callback;
                InitHouse.Subscribe(this);
                Connection.Net.Request(new DailyPresent(this));
            }

            void IRequestSubscriber<DailyPresentData>.Callback(DailyPresentData data) {
                UpdateData(data);
                callback.Invoke();
            }

            void ISubscriberDataOnly<bool>.Event(bool eventData) {
                InitHouse.UnSubscribe(this);

                UserDataDailyData.ShowNewNews();
                // Reads curData, so the popup shows whatever UpdateData last stored.
                PopupDailyPresent.Show(curData.presentData);
            }
        }

        private static void UpdateData(DailyPresentData data) {
            // The server value is in seconds; for example, 3600 makes the next fetch due an hour
            // from now.
            long nextUpdate = DateTime.Now.AddSeconds(data.nextUpdate).ToBinary();
            curData = new DataStamp(nextUpdate, data);
            PlayerPrefs.SetString(PREF_KEY, JsonMapper.ToJson(curData));
        }

        public static void ClearPrefs() {
            PlayerPrefs.DeleteKey(PREF_KEY);
            curData = new DataStamp();
        }
    }
}
