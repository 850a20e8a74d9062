/*
 * Popup showing the weekly present row. The static Show stores the data in a static field and
 * enqueues only the popup id, and the instance's Show reads the data back. It fills up to
 * panelArr.Length panels, choosing an icon and sometimes a name by present type. It hides the
 * check mark of the last received slot so OnShowEnd can show and animate it. Both buttons close
 * this popup and queue the day calendar popup with the same data.
 */
using UnityEngine;
using UnityEngine.UI;
using BriteVel;

namespace MaisonGUI
{
	public class PopupDailyPresentWeekly : Popup
	{
		[SerializeField]
		private Button CloseButton;

		[SerializeField]
		private Button NextButton;

		private static EldeVio.House.DailyData.Presents WeekPresentData;

		[SerializeField]
		private Sprite[] icons;

		[SerializeField]
		private DailyPresentPanelWeekly[] panelArr;

		protected override PopupID Key
		{
			get
			{
				return PopupID.DailyPresentWeekly;
			}
		}

		private int lastRecived = -1;

		protected override void Awake()
		{
			base.Awake();
			// Shared by both buttons, so either one leads on to PopupDailyPresentDays.
			UnityEngine.Events.UnityAction call = delegate
			{
				PopupDailyPresentDays.ShowUp(PopupDailyPresentWeekly.WeekPresentData);
				this.Close();
			};
			this.CloseButton.onClick.AddListener(call);
			this.NextButton.onClick.AddListener(call);
		}

		public static void Show(EldeVio.House.DailyData.Presents weekPresentData)
		{
			PopupDailyPresentWeekly.WeekPresentData = weekPresentData;
			Popup.Enqueue(PopupID.DailyPresentWeekly);
		}

		protected override void Show()
		{
			EldeVio.House.DailyData.Presents.Data[] weekly = PopupDailyPresentWeekly.WeekPresentData.weekly;
			// Extra entries or extra panels are ignored; for example, 8 entries and 7 panels fill
			// 7.
			int num = Mathf.Min(weekly.Length, this.panelArr.Length);
			for (int i = 0; i < num; i++)
			{
				EldeVio.House.DailyData.Presents.Data data = weekly[i];
				EldeVio.House.PresentData present = data.present;
				Sprite sprite = null;
				switch (present.t)
				{
				case EldeVio.House.PresentData.PresentType.Furniture:
					sprite = House.ImageManagerFurniture.GetSprite(present.typeId);
					break;
				case EldeVio.House.PresentData.PresentType.Coins:
				// Candy shares the coin icon and name. Furniture sets no name, so that panel keeps
				// its previous text.
				case EldeVio.House.PresentData.PresentType.Candy:
					sprite = this.icons[0];
					this.panelArr[i].itemName.text = LocalManager.GetText("code.itembox.coin");
					break;
				case EldeVio.House.PresentData.PresentType.Diamonds:
					sprite = this.icons[2];
					this.panelArr[i].itemName.text = LocalManager.GetText("code.itembox.diamond");
					break;
				case EldeVio.House.PresentData.PresentType.Tenant:
					sprite = this.icons[3];
					this.panelArr[i].itemName.text = LocalManager.GetText("code.itembox.tenant");
					break;
				case EldeVio.House.PresentData.PresentType.Item:
					sprite = DataBase.Item.GetSprite(DataBase.Item.GetItemTypeByID(present.typeId));
					this.panelArr[i].itemName.text = DataBase.Item.GetItem(present.typeId).name;
					break;
				// Unknown types use icons[4], so icons must hold at least five sprites.
				default:
					sprite = this.icons[4];
					break;
				}
				DailyPresentPanelWeekly dailyPresentPanelWeekly = this.panelArr[i];
				dailyPresentPanelWeekly.SetData(sprite, present.q);
				dailyPresentPanelWeekly.IsCheck(data.recieved);
				if (data.recieved)
				{
					this.lastRecived = i;
				}
			}
			// No PlayerPrefs check is made here, so the last received slot animates on every show.
			if (this.lastRecived >= 0)
			{
				this.panelArr[this.lastRecived].IsCheck(false);
			}
		}

		protected override void OnShowEnd()
		{
			if (this.lastRecived >= 0)
			{
				this.panelArr[this.lastRecived].IsCheck(true);
				this.panelArr[this.lastRecived].SetState(true);
			}
			base.OnShowEnd();
		}
	}
}
