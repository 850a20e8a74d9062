/*
 * A popup that lists the configured languages as buttons and returns the chosen one through a
 * callback. Awake clones the template button once per language under the template's parent, then
 * hides the template. It also wires OK to close the popup and pass the selected language to the
 * callback. Show selects the default language from Data, which also shows that language's warning
 * message, and stores the callback that OK will use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EldeVio.Client;
using EldeVio.Request;

namespace MaisonGUI
{
	public class PopupLanguageSelection : PopupGeneric<PopupLanguageSelection.Data>
	{
		[SerializeField]
		private Language[] languages;
		[SerializeField]
		private PopupLanguageSelectionCountryButton languageButton;
		[SerializeField]
		private Text warningMessage;
		[SerializeField]
		private Button okButton;

		private int selectedLanguage;
		private PopupLanguageSelectionCountryButton[] languageButtons;
		private Action<EldeVio.Client.Language> callback;


		protected override PopupID Key { get { return PopupID.LanguageSelection; } }

		protected override void Awake()
		{
			base.Awake();

			Transform parent = languageButton.transform.parent;
			languageButtons = new PopupLanguageSelectionCountryButton[languages.Length];
			for (int i = 0, imax = languages.Length; i < imax; ++i)
			{
				Language language = languages[i];
				// A copy of i, so each click handler selects its own index rather than the loop's
				// final value.
				int index = i;
				PopupLanguageSelectionCountryButton obj = Instantiate(languageButton);
				obj.transform.SetParent(parent, false);
				languageButtons[index] = obj;
				// Ends as the last index. Show later replaces it with the default language's
				// index.
				selectedLanguage = index;
				obj.SetData(language.langName, () =>
					{
						Selectlanguage(index);
					});
			}
			languageButton.gameObject.SetActive(false);
			okButton.onClick.AddListener(() =>
				{
					// Close runs before the callback, so the callback sees this popup already
					// closed.
					Close();
					callback(languages[selectedLanguage].language);
				});
		}

		private void Selectlanguage(int index)
		{
			warningMessage.text = languages[index].message;
			// Every button's mark is cleared before the chosen one is marked, so only one stays
			// highlighted.
			for (int i = 0, imax = languageButtons.Length; i < imax; ++i)
				languageButtons[i].Selected(false);
			languageButtons[index].Selected(true);
			selectedLanguage = index;
		}

		[Serializable]
		private class Language
		{
			public EldeVio.Client.Language language;
			public string message;
			public string langName;
		}

		public struct Data
		{
			public EldeVio.Client.Language defaultLanguage;
			public Action<EldeVio.Client.Language> callback;

			public Data(EldeVio.Client.Language defaultLanguage, Action<EldeVio.Client.Language> callback)
			{
				this.defaultLanguage = defaultLanguage;
				this.callback = callback;
			}
		}

		public static void ShowPopup(Action<EldeVio.Client.Language> callback)
		{
			// English is always passed as the default language.
			EldeVio.Client.Language lang = EldeVio.Client.Language.English;
			PopupGeneric<Data>.Enqueue(PopupID.LanguageSelection, new Data(lang, callback));
		}

		protected override void Show(Data data)
		{
			// FindIndex returns the first entry whose language matches the default.
			Selectlanguage(Array.FindIndex(languages, (obj) => {
				return obj.language == data.defaultLanguage;
			}));
			callback = data.callback;
		}
	}
}
