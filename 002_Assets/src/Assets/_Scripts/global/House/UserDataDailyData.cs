/*
 * Keeps the player's daily bonus data and news in static state and decides when to refresh them
 * from the server. Update compares a saved next-update time with the local clock. When that time
 * has passed, a DailyUpdate request runs first, its result is stored and written to PlayerPrefs,
 * and only then is news fetched; otherwise only news is fetched. The static constructor reloads
 * the saved stamp, so it survives restarts. ShowDailyData chains the news list popup into the
 * weekly present popup.
 */
using BriteVel;
using MaisonGUI;
using System;
using UnityEngine;

namespace House
{
	public static class UserDataDailyData
	{
		private struct DataStamp
		{
			public long nextUpdate;

			public EldeVio.House.DailyData dailyData;

			public DataStamp(long nextUpdate, EldeVio.House.DailyData dailyData)
			{
				this.nextUpdate = nextUpdate;
				this.dailyData = dailyData;
			}
		}

		/// <summary>
		/// Sends the DailyUpdate request as soon as it is constructed and also subscribes to
		/// InitHouse. The request callback stores the data and then runs the caller's action. Event
		/// unsubscribes from InitHouse and shows the daily popups.
		/// </summary>
		private class DailyPresentRequest : global::EldeVio.Request.IRequestSubscriber<EldeVio.House.DailyData>, ISubscriberDataOnly<bool>
		{
			private Action callback;

			public DailyPresentRequest(Action callback)
			{
				this.callback = callback;
				InitHouse.Subscribe(this);
				Connection.Net.Request(new global::EldeVio.Request.DailyUpdate(this));
			}

			void global::EldeVio.Request.IRequestSubscriber<EldeVio.House.DailyData>.Callback(EldeVio.House.DailyData data)
			{
				UserDataDailyData.UpdateData(data);
				this.callback();
			}

			void global::BriteVel.ISubscriberDataOnly<bool>.Event(bool eventData)
			{
				InitHouse.UnSubscribe(this);
				UserDataDailyData.ShowDailyData();
			}
		}

		private const string PREF_KEY = "UserDataDailyData.Prev";

		private static UserDataDailyData.DataStamp curData;

		private static EldeVio.House.DailyNews globalNews;

		private static float newsUpdateInterval = 10f;

		private static float lastNewsUpdate;

		static UserDataDailyData()
		{
			// An empty default means no stamp was saved, so curData stays zeroed. FromBinary turns
			// a zero nextUpdate into the earliest possible DateTime, so the first Update always
			// requests fresh data.
			string json = PlayerPrefs.GetString("UserDataDailyData.Prev", string.Empty);
			if (!string.IsNullOrEmpty(json))
			{
				UserDataDailyData.curData = LitJson.JsonMapper.ToObject<UserDataDailyData.DataStamp>(json);
			}
			else
			{
				UserDataDailyData.curData = default(UserDataDailyData.DataStamp);
			}
		}

		public static void Update(Action callback)
		{
			DateTime nextUpdate = DateTime.FromBinary(UserDataDailyData.curData.nextUpdate);
			if (nextUpdate < DateTime.Now)
			{
				new UserDataDailyData.DailyPresentRequest(delegate
				{
					UserDataDailyData.UpdateNewsData(callback);
				});
			}
			else
			{
				UserDataDailyData.UpdateNewsData(callback);
			}
		}

		public static void ShowDailyData()
		{
			PopupNewsList.Show(UserDataDailyData.globalNews, delegate
			{
				PopupDailyPresentWeekly.Show(UserDataDailyData.curData.dailyData.presents);
			});
		}

		public static void ShowNewNews()
		{
			// Fetches news at most once per newsUpdateInterval (10 s) of real time. Inside that
			// window the news already held in globalNews is shown without a request.
			if (UserDataDailyData.lastNewsUpdate < Time.realtimeSinceStartup)
			{
				UserDataDailyData.lastNewsUpdate = Time.realtimeSinceStartup + UserDataDailyData.newsUpdateInterval;
				UserDataDailyData.UpdateNewsData(delegate
				{
					PopupNewsList.Show(UserDataDailyData.globalNews, delegate
					{
					});
				});
			}
			else
			{
				PopupNewsList.Show(UserDataDailyData.globalNews, delegate
				{
				});
			}
		}

		private static void UpdateNewsData(Action callback)
		{
			Connection.Net.Request(new global::EldeVio.Request.DailyNews(delegate(EldeVio.House.DailyNews news)
			{
				UserDataDailyData.globalNews = news;
				callback.Invoke();
			}));
		}

		private static void UpdateData(EldeVio.House.DailyData data)
		{
			// The server value is seconds from now and is turned into an absolute local time. For
			// example, 3600 received at 10:00 stores 11:00, so Update skips DailyUpdate until
			// then.
			long binary = DateTime.Now.AddSeconds((double)data.nextUpdate).ToBinary();
			UserDataDailyData.curData = new UserDataDailyData.DataStamp(binary, data);
			PlayerPrefs.SetString("UserDataDailyData.Prev", LitJson.JsonMapper.ToJson(UserDataDailyData.curData));
			// Only newPresents go to UserDataPresent, and only after the stamp has been saved.
			House.UserDataPresent.AddPresent(data.presents.newPresents);
		}

		public static void ClearPrefs()
		{
			// Clears both the saved copy and the in-memory stamp, so the next Update requests
			// daily data again.
			PlayerPrefs.DeleteKey("UserDataDailyData.Prev");
			UserDataDailyData.curData = default(UserDataDailyData.DataStamp);
		}
	}
}
