/*
 * Forwards clicks on the attached Button to one replaceable callback. Each Subscribe overwrites
 * the previous callback, and clicks before any Subscribe do nothing.
 */
namespace MaisonGUI
{
	using System;

	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;

	using BriteVel;

	[RequireComponent( typeof(Button) )]
	public class ManageFriendButton : MonoCached
	{
		private System.Action callback;

		protected override void Awake()
		{
			base.Awake();
			GetComponent<Button>().onClick.AddListener(ButtonCallback);
		}

		private void ButtonCallback()
		{
			if(callback != null)
			{
				callback();
			}
		}

		public void Subscribe(System.Action callback)
		{
			this.callback = callback;
		}
	}
	
	
}
