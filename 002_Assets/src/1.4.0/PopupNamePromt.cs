/*
 * Asks for a name, then asks again for confirmation before passing it on. Confirm is enabled only
 * when the field is not empty, checked on show and whenever editing ends. Confirming closes this
 * popup and queues a Cancel/OK popup that shows the text. OK hands the text to the callback, while
 * Cancel restores the text and queues this prompt again with the same callback.
 */
using BriteVel;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI {
	public class PopupNamePromt : PopupGeneric<PopupNamePromt.Data> {
		public struct Data {
			public Action<string> callbackValid;

			public Data(Action<string> callbackValid) {
				this.callbackValid = callbackValid;
			}
		}

		[SerializeField] private InputField inputField;
        [SerializeField] private ConfirmButton confirmBtn;

		private Data curData;

		protected override PopupID Key {
			get { return PopupID.NamePromt; }
		}

		protected override void Awake() {
			base.Awake();
			inputField.onEndEdit.AddListener((arg0) => {
				CheckIsValid();
			});
		}

		public static void Show(Action<string> callbackOK) {
			Enqueue(PopupID.NamePromt, new Data(callbackOK));
		}

		protected override void Show(Data data) {
			CheckIsValid();

			confirmBtn.Subscribe(() => {
				// Saved before closing so the text can be put back if the confirmation is
				// cancelled.
				string prevText = inputField.text;
                Close();
				PopupCancelOK.Show(LocalManager.GetText("code.popup.userNameConfirm"), inputField.text, () => {
					data.callbackValid(inputField.text);
                }, () => {
					inputField.text = prevText;
					PopupNamePromt.Show(data.callbackValid);
                },
					LocalManager.GetText("code.btn.ok"),
					LocalManager.GetText("code.btn.cancel")
					);
            });
        }

		private void CheckIsValid() {
			bool isValid = inputField.text != string.Empty;
            confirmBtn.SetState(isValid);
        }
	}
}
