/*
 * A two-button choice popup. Its static helpers queue a Data carrying the title, message, two
 * callbacks and button labels through PopupGeneric. When shown, each button gets a label and a
 * handler that closes the popup first, then runs its callback if one was given.
 */
using UnityEngine;
using EldeVio.Request;
using BriteVel;


namespace MaisonGUI
{
	/// <summary>
	/// Popup for making a choice
	/// </summary>
	public class PopupCancelOK : PopupMsg<PopupCancelOK.Data>
	{
		[SerializeField]
		private PopupButton btnCancel;
		[SerializeField]
		private PopupButton btnOK;

		protected override PopupID Key { get { return PopupID.CancelOK; } }

		/// <summary>
		/// YesNo has no title and folds both answers into one callback: true for OK, false for
		/// Cancel.
		/// </summary>
		public static void YesNo(string msg, System.Action<bool> callback)
		{
			PopupCancelOK.Show(string.Empty, msg,
				() => callback(true),
				() => callback(false),
				LocalManager.GetText("code.btn.yes"), LocalManager.GetText("code.btn.no"));
		}

		public static void Show(string title, string message, System.Action callbackOK, System.Action callbackCancel)
		{
			// When no labels are given, the buttons default to the localized yes and no texts.
			PopupCancelOK.Show(title, message, callbackOK, callbackCancel,
				LocalManager.GetText("code.btn.yes"), LocalManager.GetText("code.btn.no"));
		}

		public static void Show(string title, string message, System.Action callbackOK, System.Action callbackCancel, string btnOKLabel, string btnCancelLabel)
		{
			PopupGeneric<Data>.Enqueue(PopupID.CancelOK, new Data(
				title, message, callbackOK, callbackCancel, btnOKLabel, btnCancelLabel
			));
		}

		protected override void Show(Data data)
		{
			base.Show(data);
			btnOK.SetData(data.btnOKtext, () => {
				// Close runs before the callback, so a popup queued inside the callback shows
				// after this one has closed.
				Close();
				if (data.callbackOK != null)
				{
					data.callbackOK();
				}
			});
			btnCancel.SetData(data.btnCanceltext, () => {
				Close();
				if (data.callbackCancel != null)
				{
					data.callbackCancel();
				}
			});
		}

		/// <summary>
		/// Carries the per-call values from the static Show to the instance Show.
		/// </summary>
		public class Data : PopupMsgData
		{
			public System.Action callbackOK;
			public System.Action callbackCancel;
			public string btnOKtext;
			public string btnCanceltext;

			public Data(string title, string message,
				System.Action callbackOK, System.Action callbackCancel,
				string btnOKtext, string btnCanceltext) : base(title, message)
			{
				this.callbackOK = callbackOK;
				this.callbackCancel = callbackCancel;
				this.btnOKtext = btnOKtext;
				this.btnCanceltext = btnCanceltext;
			}
		}
	}
}
