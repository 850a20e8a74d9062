/*
 * Shows the user agreement in the user's language and requires ticking a toggle before OK can be
 * pressed. Each Show resets the toggle, loads the agreement JSON from the resource folder, picks
 * the entry for the current localization language and disables OK. The toggle listener from Awake
 * then enables OK only while the toggle is ticked. OK closes and calls callbackOK, which must not
 * be null.
 */
using BriteVel;
using BriteVel.Asset;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI {
	/// <summary>
	/// 유저약관 팝업
	/// </summary>
	public class PopupTermsOfUse : PopupGeneric<PopupTermsOfUse.Data> {
		public struct Data {
			public Type type;
			public Action callbackOK;

			public Data(Type type, Action callbackOK) {
				this.type = type;
				this.callbackOK = callbackOK;
			}
		}
		public enum Type { UserAgreement };

		[SerializeField] private Text userAgreement;
		[SerializeField] private ScrollRect scrollRect;
		[SerializeField] private Toggle toggle;
		[SerializeField] private ConfirmButton btnOK;

		protected override PopupID Key {
			get { return PopupID.TermOfUse; }
		}

		protected override void Awake() {
			base.Awake();
			toggle.onValueChanged.AddListener((arg0) => {
				btnOK.SetState(arg0);
			});
		}

		public static void Show(Type type, Action callbackOK) {
			Enqueue(PopupID.TermOfUse, new Data(type, callbackOK));
		}

        protected override void Show(Data data) {
			toggle.isOn = false;

			string sourcePath = Settings.ResourcePath.GetDirectory(Settings.ResourcePath.AmazonFolders.JSON) + "userAgreement.json";
			string data2 = LoaderManager.LoadText(sourcePath);
			Agreement userAgreement = JsonMapper.ToObject<AgreementFile>(data2).GetAgreement(Root.UserSettings.GetLocalizationLanguage());
            this.userAgreement.text = userAgreement.text;

            btnOK.SetState(false);
            btnOK.Subscribe(() => {
				Close();
				data.callbackOK();
			});
		}
		
		/// <summary>
		/// Agreement and AgreementFile are filled by JsonMapper through their parameterless
		/// constructors, matching JSON keys to these public fields.
		/// </summary>
		public class Agreement {
			public LocalFile.Language lang;
			public string text;

			public Agreement(){ }
		}
		public class AgreementFile {
			public Agreement[] agreements;

			public AgreementFile() { }
            public Agreement GetAgreement(LocalFile.Language lang) {
                // Array.Find returns the first entry whose language matches, or null when none
                // does.
                return Array.Find(agreements, obj => obj.lang == lang);
            }
        }
	}
}
