/*
 * One language button: it sets its label, replaces its click listeners with one action, and shows
 * or hides its selection icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
	public class PopupLanguageSelectionCountryButton : MonoBehaviour
	{
		[SerializeField]
		private Image selectionIcon;
		[SerializeField]
		private Text languageName;
		[SerializeField]
		private Button button;

		public void SetData(string language, UnityEngine.Events.UnityAction onClick)
		{
			languageName.text = language;
			// Clearing first keeps a reused button from firing earlier actions.
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(onClick);
		}

		public void Selected(bool value)
		{
			selectionIcon.gameObject.SetActive(value);
		}
	}
}
