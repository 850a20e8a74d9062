/*
 * Popup listing news entries, with one NewsListPanel per entry cloned from a template. For an
 * empty list, Show closes at once and runs the callback. Otherwise it resizes the pool, rebinds
 * the close button to this call's callback and fills each panel. Closing also closes every panel,
 * which releases their banner loaders and textures before the callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
	public class PopupNewsList : PopupGeneric<PopupNewsList.Data>
	{
		public struct Data
		{
			public EldeVio.House.DailyNews news;

			public Action callback;

			public Data(EldeVio.House.DailyNews news, Action callback)
			{
				this.news = news;
				this.callback = callback;
			}
		}

		[SerializeField]
		private Button btnClose;

		[SerializeField]
		private NewsListPanel newsPanel;

		private List<NewsListPanel> newsList = new List<NewsListPanel>();

		protected override PopupID Key
		{
			get
			{
				return PopupID.NewsList;
			}
		}

		public static void Show(EldeVio.House.DailyNews news, Action callback)
		{
			PopupNewsList.Enqueue(PopupID.NewsList, new PopupNewsList.Data(news, callback));
		}

		private static void ShowInternal(PopupNewsList.Data data)
		{
			PopupNewsList.Enqueue(PopupID.NewsList, data);
		}

		protected override void Show(PopupNewsList.Data data)
		{
			EldeVio.House.DailyNews.Data[] newsList = data.news.newsList;
			if (newsList.Length == 0)
			{
				this.Close();
				data.callback.Invoke();
				return;
			}
			if (newsList.Length != this.newsList.Count)
			{
				this.newsPanel.gameObject.SetActive(true);
				Transform parent = this.newsPanel.transform.parent;
				for (int i = this.newsList.Count; i < newsList.Length; i++)
				{
					NewsListPanel newsListPanel = UnityEngine.Object.Instantiate<NewsListPanel>(this.newsPanel);
					newsListPanel.transform.SetParent(parent, false);
					this.newsList.Add(newsListPanel);
				}
				for (int j = newsList.Length; j < this.newsList.Count; j++)
				{
					UnityEngine.Object.Destroy(this.newsList[j].gameObject);
				}
				this.newsList.RemoveRange(newsList.Length, this.newsList.Count - newsList.Length);
				this.newsPanel.gameObject.SetActive(false);
			}
			// Listeners are replaced, so a reused popup invokes only the latest caller's callback
			// and not earlier ones.
			this.btnClose.onClick.RemoveAllListeners();
			this.btnClose.onClick.AddListener(delegate
			{
				this.Close();
				for (int k = 0; k < this.newsList.Count; k++)
				{
					this.newsList[k].Close();
				}
				data.callback.Invoke();
			});
			// After the resize the pool size equals the entry count, so every entry gets a panel.
			int count = this.newsList.Count;
			for (int l = 0; l < count; l++)
			{
				EldeVio.House.DailyNews.Data data2 = newsList[l];
				this.newsList[l].SetData(data2, delegate
				{
				});
			}
		}
	}
}
