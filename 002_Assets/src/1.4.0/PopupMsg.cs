/*
 * Base for message popups that copies the data's title and message into two text fields when
 * shown.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
namespace MaisonGUI {
	public abstract class PopupMsg<T> : PopupGeneric<T> where T : PopupMsgData
    {
		[SerializeField] Text title;
		[SerializeField] Text textField;

		protected override void Show(T data) {
			title.text = data.title;
			textField.text = data.message;
		}
	}
}
