/*
 * Tenant panel with one edit button and a "new" badge. Subscribing replaces any earlier click
 * handler, and disabling the panel hides the badge.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BriteVel;

namespace MaisonGUI
{
	public class TenantPanelOneButton : TenantPanel
	{
		[SerializeField] GameObject newIcon;
		[SerializeField] protected Button editButton;

		public void SubscribeOnClick(UnityEngine.Events.UnityAction callback)
		{
			editButton.onClick.RemoveAllListeners();
			editButton.onClick.AddListener(callback);
		}

		public void SetIsNew(bool isNew)
		{
			newIcon.SetActive(isNew);
		}

		void OnDisable()
		{
			// Unity's overloaded comparison also treats a destroyed badge as null, so teardown
			// leaves it alone.
			if (newIcon != null)
			{
				newIcon.SetActive(false);
			}
		}
	}
}
