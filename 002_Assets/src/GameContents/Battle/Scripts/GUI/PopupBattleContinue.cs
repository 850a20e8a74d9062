/*
 * Battle-continue popup that lets the player continue by spending diamonds or by watching an ad.
 * The static Show enqueues a Data value under PopupID.BattleContinue, and when the popup is
 * displayed the Show(Data) override stores it, fills the texts and rebinds all four buttons.
 * Diamond, cancel and close report through callbackUseDiamond (true or false) and close. The ad
 * button plays an ad, and only a finished ad leads to a reward request whose reply closes the
 * popup and calls callbackAdWatch(true).
 */
namespace Battle.GUI
{
	using System;
	using MaisonGUI;
	using UnityEngine;
	using UnityEngine.UI;

	using ActionBool = System.Action<bool>;
	using EldeVio.Request;

	public class PopupBattleContinue : PopupGeneric<PopupBattleContinue.Data>
	{
		[SerializeField]
		private Text title;

		[SerializeField]
		private Text message;

		[SerializeField]
		private Button btnUseDiamonds;

		[SerializeField]
		private Button btnWatchAd;

		[SerializeField]
		private Button btnCancel;

		[SerializeField]
		private Button btnClose;

		private Data data;

		public struct Data
		{
			public ActionBool callbackAdWatch;
			public ActionBool callbackUseDiamond;
			public string title;
			public string message;

			public Data(ActionBool useDiamond, ActionBool adWatch, string title, string message)
			{
				this.callbackUseDiamond = useDiamond;
				this.callbackAdWatch = adWatch;
				this.title = title;
				this.message = message;
			}
		}

		protected override void Show(Data data)
		{
			this.data = data;
			this.title.text = data.title;
			this.message.text = data.message;

			// Listeners are cleared first because the same popup instance is reused; otherwise
			// callbacks from an earlier Show would also fire.
			btnUseDiamonds.onClick.RemoveAllListeners();
			btnWatchAd.onClick.RemoveAllListeners();
			btnCancel.onClick.RemoveAllListeners();
			btnClose.onClick.RemoveAllListeners();
			btnUseDiamonds.onClick.AddListener(() =>
			{
				data.callbackUseDiamond(true);
				Close();
			});

			btnWatchAd.onClick.AddListener(() =>
			{
				Common.AdWrapper.ShowAd(this.HandleShowResult);
			});

			btnCancel.onClick.AddListener(() =>
			{
				data.callbackUseDiamond(false);
				Close();
			});

			btnClose.onClick.AddListener(() =>
			{
				data.callbackUseDiamond(false);
				Close();
			});

			// The ad button is shown only when the advertisement data allows a battle-continue ad,
			// though its listener is bound either way.
			this.btnWatchAd.gameObject.SetActive(DataBase.Advertiestment.CanWatchBattleContinue());
		}

		protected override PopupID Key
		{
			get
			{
				return PopupID.BattleContinue;
			}
		}

		public static void Show(string title, string message, ActionBool callbackUseDiamond, ActionBool callbacWatchAd)
		{
			Enqueue(PopupID.BattleContinue, new Data(callbackUseDiamond, callbacWatchAd, title, message));
		}

		private void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
		{
			// Any result other than Finished is ignored, so the popup stays open and no callback
			// runs.
			switch (result)
			{
				case UnityEngine.Advertisements.ShowResult.Finished:
					RewardBonusRequest.SendRewardRequest(null, EldeVio.Request.RewardAdBonus.Response.Type.BattleContinue, (int num) => 
					{
						this.Close();
						this.data.callbackAdWatch(true);
					});
					break;
			}
		}
	}
}
