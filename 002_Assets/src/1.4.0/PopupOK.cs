/*
 * Queues a one-button message popup. Every Show overload ends in the four-argument one. The static
 * helpers fill in localized texts for common cases; the server error case reloads the welcome flow
 * on OK.
 */
using BriteVel;
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace MaisonGUI {
	public class PopupOK : PopupMsg<PopupOK.Data>
    {
		public class Data : PopupMsgData {
			public Action callback;
			public string btnOkText;
            public bool dontShowButton;

			public Data(string title, string message, Action callbackOK, string btnOkText) : base(title, message) {
				this.callback = callbackOK;
				this.btnOkText = btnOkText;
                // Only an empty string hides the button. The shorter Show overloads pass null,
                // which keeps it visible.
                this.dontShowButton = btnOkText == string.Empty;
			}
		}

		[SerializeField] private PopupButton button;

		protected override PopupID Key {
			get { return PopupID.Ok; }
		}

		public static void ShowServerErrorMessage() {
			Show(LocalManager.GetText("code.serverError.Title"), LocalManager.GetText("code.serverError.Msg"), () => {Welcome.InitWelcome.Load(); });
		}

        public static void ShowTooManyFriends(Action callback) {
            Show(string.Empty, LocalManager.GetText("code.popupMessage.TooManyFriends"), callback);
        }

        public static void ShowFreindReachedTheLimit(string friendName, Action callback) {
            // The localization separator character in the template is replaced by the friend's
            // name.
            var msg = LocalManager.GetText("code.popupMessage.FriendReachedTheLimit").Replace(LocalManager.SeparatorName.ToString(), friendName); 
            Show(string.Empty, msg, callback);
        }

        public static void Show(string title, string message) {
            Show(title, message, null);
        }

        public static void Show(string title, string message, Action callback) {
			Show(title, message, callback, null);
		}

		public static void Show(string title, string message, Action callback, string btnText) {
            Enqueue(PopupID.Ok, new Data(title, message, callback, btnText));
		}

		protected override void Show(Data data) {
			base.Show(data);

            button.gameObject.SetActive(!data.dontShowButton);

			// The popup closes first, and the optional callback runs afterwards.
			button.SetData(data.btnOkText, () => {
				Close();
				if (data.callback != null) {
					data.callback();
				}
			});
		}
	}
}
