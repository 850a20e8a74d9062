/*
 * Popup listing the daily present calendar, with one cloned panel per day and the days-left
 * message. Show resizes the panel pool to the data, fills each panel and finds the last received
 * day. PlayerPrefs remembers which index was already celebrated, so only a newly received day is
 * left unchecked in Show and then animated in OnShowEnd. The close and room buttons just close;
 * the post button opens the mailbox first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BriteVel;

namespace MaisonGUI
{
	public class PopupDailyPresentDays : PopupGeneric<EldeVio.House.DailyData.Presents>
	{
		[SerializeField]
		private Button CloseButton;

		[SerializeField]
		private Button MyRoomButton;

		[SerializeField]
		private Button PostButton;

		[SerializeField]
		private Text message;

		[SerializeField]
		private DailyPresentPanelDays panel;

		protected override PopupID Key
		{
			get
			{
				return PopupID.DailyPresentMonthly;
			}
		}

		private string playerPrefsKey = "PopupDailyPresentDays.LastRecievedIndex";

		private List<DailyPresentPanelDays> panelList = new List<DailyPresentPanelDays>();

		private int lastRecived = -1;

		protected override void Awake()
		{
			base.Awake();
			this.CloseButton.onClick.AddListener(new UnityEngine.Events.UnityAction(base.Close));
			this.MyRoomButton.onClick.AddListener(new UnityEngine.Events.UnityAction(base.Close));
			this.PostButton.onClick.AddListener(delegate
			{
				PopupMailbox.ShowMailWindow();
				this.Close();
			});
		}

		public static void ShowUp(EldeVio.House.DailyData.Presents presentData)
		{
			PopupDailyPresentDays.Enqueue(PopupID.DailyPresentMonthly, presentData);
		}

		protected override void Show(EldeVio.House.DailyData.Presents presentData)
		{
			this.message.text = LocalManager.GetTextReplaceNumber("gui.popupDailyBonusDays.msg", presentData.daysLeft);
			EldeVio.House.DailyData.Presents.Data[] days = presentData.days;
			// The template is active only while cloning, so the clones start active. Panels beyond
			// the data are destroyed and removed; for example, 5 panels for 3 days removes indices
			// 3 and 4.
			if (days.Length != this.panelList.Count)
			{
				this.panel.gameObject.SetActive(true);
				Transform parent = this.panel.transform.parent;
				for (int i = this.panelList.Count; i < days.Length; i++)
				{
					DailyPresentPanelDays dailyPresentPanelDays = UnityEngine.Object.Instantiate<DailyPresentPanelDays>(this.panel);
					dailyPresentPanelDays.transform.SetParent(parent, false);
					this.panelList.Add(dailyPresentPanelDays);
				}
				for (int j = days.Length; j < this.panelList.Count; j++)
				{
					UnityEngine.Object.Destroy(this.panelList[j].gameObject);
				}
				this.panelList.RemoveRange(days.Length, this.panelList.Count - days.Length);
				this.panel.gameObject.SetActive(false);
				// Only the first panel hides its arrow; the rest keep the template's arrow state.
				this.panelList[0].ShowArrow(false);
			}
			int num = Mathf.Min(days.Length, this.panelList.Count);
			for (int k = 0; k < num; k++)
			{
				EldeVio.House.DailyData.Presents.Data data = days[k];
				this.panelList[k].SetData(data.present, data.day);
				this.panelList[k].IsCheck(data.recieved);
				// Ends as the highest received index, since later days overwrite earlier ones.
				if (data.recieved)
				{
					this.lastRecived = k;
				}
			}
			int savedIndex = PlayerPrefs.GetInt(this.playerPrefsKey, -1);
			if (this.lastRecived >= 0)
			{
				// A new index is saved and its check mark hidden so OnShowEnd can reveal it with
				// the animation. An index that was already saved clears lastRecived, so nothing
				// replays.
				if (this.lastRecived != savedIndex)
				{
					PlayerPrefs.SetInt(this.playerPrefsKey, this.lastRecived);
					this.panelList[this.lastRecived].IsCheck(false);
				}
				else
				{
					this.lastRecived = -1;
				}
			}
			else
			{
				// With no received day, the saved index is reset so the next received one counts
				// as new.
				PlayerPrefs.SetInt(this.playerPrefsKey, -1);
			}
		}

		protected override void OnShowEnd()
		{
			if (this.lastRecived >= 0)
			{
				this.panelList[this.lastRecived].SetState(true);
			}
			base.OnShowEnd();
		}
	}
}
