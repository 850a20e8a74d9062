/*
 * Adds an accept button to the one-button tenant panel; like the edit button, it keeps only the
 * most recently subscribed handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace MaisonGUI
{
	public class TenantPanelTwoButtons : TenantPanelOneButton
	{
		[SerializeField] Button acceptButton;

		public void SubscribeOnAccept(UnityEngine.Events.UnityAction callback)
		{
			acceptButton.onClick.RemoveAllListeners();
			acceptButton.onClick.AddListener(callback);
		}
	}
}
