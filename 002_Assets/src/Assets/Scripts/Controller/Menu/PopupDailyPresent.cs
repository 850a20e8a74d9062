/*
 * Shows a week of daily rewards as a row of panels. The static Show stores the week's data and
 * queues the popup. The instance Show fills one panel per day with an icon, a quantity and, for
 * most types, a localized name. It pre-checks the received days except the latest one. After the
 * entrance animation, OnShowEnd checks that latest day, so its receipt is played as the reveal.
 */
using UnityEngine;
using UnityEngine.UI;
using BriteVel;
using House;

namespace MaisonGUI
{
	public class PopupDailyPresent : Popup
	{
		[SerializeField] Button CloseButton;
		[SerializeField] Button MyRoomButton;
		[SerializeField] Button PostButton;
		/// <summary>
		/// Static so the static Show can hand data to whichever instance later runs Show; it holds
		/// only the data from the most recent call.
		/// </summary>
		static EldeVio.House.DailyPresentData WeekPresentData;
		[SerializeField] Sprite[] icons;
        [SerializeField] DailyPresentPanel[] panelArr;
        /// <summary>
        /// Index of the last received day found by Show, or -1 when none is found in the current
        /// data; OnShowEnd reads it.
        /// </summary>
        private int lastRecived = -1;

        protected override PopupID Key
        {
            get { return PopupID.DailyPresent; }
        }

        protected override void Awake()
        {
            base.Awake();
            CloseButton.onClick.AddListener (Close);
            MyRoomButton.onClick.AddListener (Close);
            PostButton.onClick.AddListener (() => 
                {
                    PopupMailbox.ShowMailWindow();
                    Close();
                });
        }

        public static void Show(EldeVio.House.DailyPresentData weekPresentData)
        {
            WeekPresentData = weekPresentData;
            Popup.Enqueue(PopupID.DailyPresent);
        }

        protected override void Show()
        {
            var datas = WeekPresentData.data;
            var recieved = WeekPresentData.recieved;
            // Runs to the shorter of the day data and the panel array, so extra days or extra
            // panels are skipped; for example, 7 days and 8 panels fill 7 panels.
            for (int id = 0, count = Mathf.Min(datas.Length, panelArr.Length); id < count; id++) 
            {
				var data = datas [id];

				Sprite icon = null;
				// Picks the icon by reward type. Coins, friend points, diamonds and tenant use
				// icons 0 to 3 by position, and unknown types use icon 4, so the array needs at
				// least five entries. The furniture case sets no name here.
				switch (data.t)
				{
				case EldeVio.House.PresentData.PresentType.Furniture:
				{
					icon = ImageManagerFurniture.GetSprite (data.typeId);
				}
				break;
				case EldeVio.House.PresentData.PresentType.Coins:
				{
					icon = icons [0];
					panelArr [id].itemName.text = LocalManager.GetText ("code.itembox.coin");
				}
					break;
				case EldeVio.House.PresentData.PresentType.FriendPts:
				{
					icon = icons [1];
					panelArr [id].itemName.text = LocalManager.GetText ("code.itembox.friendPnt");
				}
					break;
				case EldeVio.House.PresentData.PresentType.Diamonds:
				{
					icon = icons [2];
					panelArr [id].itemName.text = LocalManager.GetText ("code.itembox.diamond");
				}
					break;
				case EldeVio.House.PresentData.PresentType.Tenant:
				{
					icon = icons [3];
					panelArr [id].itemName.text = LocalManager.GetText ("code.itembox.tenant");
				}
					break;
				case EldeVio.House.PresentData.PresentType.Item:
				{
					icon = DataBase.Item.GetSprite (DataBase.Item.GetItemTypeByID(data.typeId));
					panelArr [id].itemName.text = DataBase.Item.GetItem(data.typeId).name;
				}
					break;
				default:
				{
					icon = icons [4];
				}
				    break;			
				}
                panelArr[id].SetData(icon, data.q);
                // 最後に受け取ったものを記録する
                if (recieved[id]) { lastRecived = id;}
			}

            // 未受け取りの報酬は受け取った表示にしないでおく
            for (int id = 0, count = Mathf.Min(recieved.Length, panelArr.Length); id < count; id++) 
            {
                // A day shows checked only if it is received, is not the latest received day, and
                // is below index 6; the latest is left for OnShowEnd. For example, received days 0
                // to 2 check days 0 and 1, and day 2 waits for the animation.
                panelArr[id].IsCheck(recieved[id] && id != lastRecived && id < 6);
            }


        }

        /// <summary>
        /// ふりかえりながら出てくる演出の終了時
        /// </summary>
        protected override void OnShowEnd()
        {
            base.OnShowEnd();
            // 受け取り演出
            if (lastRecived >= 0)
            {
                // Checks and sets the state of the latest received day only after the show
                // animation has ended.
                panelArr[lastRecived].IsCheck(true);
                panelArr[lastRecived].SetState(true);

                // チェックが入らない時あるので、一応
                // Day7じゃないと。。。
                if (lastRecived == 7)
                {
                    // When the latest index is 7, the day before it is also checked and set, which
                    // leaves lastRecived at 6.
                    lastRecived--;
                    panelArr[lastRecived].IsCheck(true);
                    panelArr[lastRecived].SetState(true);
                }
            }
        }
	}
}
