/*
 * Button helper for popups that sets the label and replaces every click listener with one
 * callback. This keeps a reused button from running the actions of an earlier popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BriteVel;

namespace MaisonGUI
{
	[RequireComponent(typeof(Button))]
	public class PopupButton : MonoCached
	{
		private Button btn;
		private Text btnText;
		private string defaultText;

		protected override void Awake()
		{
			btn = GetComponent<Button>();
			btnText = GetComponentInChildren<Text>();
		}

		public void SetData(string text, Action callback)
		{
			// A null text keeps the current label.
			if (btnText != null && text != null)
				btnText.text = text;
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener(()=> {
				callback();
			});
		}
	}
}
