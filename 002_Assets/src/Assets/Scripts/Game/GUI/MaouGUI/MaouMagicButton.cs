/*
 * Wraps a Button so that one replaceable Action runs on click. Awake registers the listener once,
 * and Subscribe swaps the Action.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace MaisonGUI
{
	[RequireComponent(typeof(Button))]
	public class MaouMagicButton : BriteVel.MonoCached
	{
		private Action callback;

		protected override void Awake()
		{
			base.Awake();

			GetComponent<Button>().onClick.AddListener(ButtonCallback);
		}

		public void Subscribe(Action callback)
		{
			this.callback = callback;
		}

		private void ButtonCallback()
		{
			// With no callback subscribed, a click does nothing.
			if (callback != null)
				callback();
		}
	}
}
