/*
 * Shows one present and claims it when asked. SetData fills the texts and image, shows the claim
 * button and subscribes a claim action chosen by present type. Each action sends the present's ID,
 * as a one-element array, to the matching House data owner. When the claim completes, OnAccept
 * hides the button and notifies the owning window.
 */
using BriteVel;
using EldeVio.House;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI {
	public class PresentItem : MonoCached {
		[SerializeField] Text m_PresentName;
		[SerializeField] Text m_PresentDescription;
		[SerializeField] Image m_Image;
		[SerializeField] MailBoxButton m_BtnClaim;

		Action windopwCallback;

		public void SetData(Present present, Action windopwCallback) {
			this.windopwCallback = windopwCallback;
            
			m_PresentName.text = present.name;
			m_PresentDescription.text = present.message;
            m_Image.sprite = present.image;

			m_BtnClaim.gameObject.SetActive(true);
			// Stamina, coins and diamonds all use the resource claim. A present type not listed
			// here gets no claim action from this method, although the button is still shown.
			switch (present.t) {
				case PresentData.PresentType.Furniture:
					m_BtnClaim.Subscribe(() => {
                        House.UserDataFurniture.AcceptFurniture(new string[] { present.id }, OnAccept);
					});
					break;
				case PresentData.PresentType.Item:
					m_BtnClaim.Subscribe(() => {
                        House.UserDataItem.ClaimItems(new string[] { present.id }, OnAccept);
					});
					break;
				case PresentData.PresentType.STAMINA:
					m_BtnClaim.Subscribe(() => {
						House.UserDataPresent.ClaimReceivedResources(new string[] { present.id }, OnAccept);
					});
					break;
				case PresentData.PresentType.Coins:
					m_BtnClaim.Subscribe(() => {
						House.UserDataPresent.ClaimReceivedResources(new string[] { present.id }, OnAccept);
					});
					break;
				case PresentData.PresentType.Diamonds:
					m_BtnClaim.Subscribe(() => {
						House.UserDataPresent.ClaimReceivedResources(new string[] { present.id }, OnAccept);
					});
					break;
                case PresentData.PresentType.Tenant:
                    m_BtnClaim.Subscribe(() => {
                        House.UserDataTenants.ClaimRecivedTenant(new string[] { present.id }, OnAccept);
                    });
                    break;
            }
		}

		/// <summary>
		/// This is the completion handler of every claim. The callback from SetData is called
		/// without a null check, so it must be set.
		/// </summary>
		private void OnAccept() {
			m_BtnClaim.gameObject.SetActive(false);
			windopwCallback();
		}

		public void DisableClaimButton() {
			m_BtnClaim.gameObject.SetActive(false);
		}
	}
}
