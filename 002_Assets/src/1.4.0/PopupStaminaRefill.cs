/*
 * Offers two ways to refill stamina, a StaminaRefill item or one diamond, and closes after either
 * choice. Buttons are wired once in Start, and Show only refreshes the item and diamond counts.
 * Neither action refills when stamina is already full.
 */
using EldeVio.House;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI {
	public class PopupStaminaRefill : Popup
    {
		[SerializeField] private ConfirmButton item;
		[SerializeField] private Text itemCount;

        [SerializeField] private ConfirmButton diamond;
		[SerializeField] private Text diamondCount;

		[SerializeField] private PopupButton btnCancel;
        [SerializeField] private Button CloseButton;

		protected override PopupID Key {
			get { return PopupID.StaminaRefill; }
		}

        private void Start() {
            btnCancel.SetData(null, () => {
                Close();
            });
            CloseButton.onClick.AddListener(Close);

            diamond.Subscribe(() => {
                if (!House.UserDataResources.HasMaxStamina()) {
                    // With too few diamonds the diamond shop window opens instead. The popup
                    // closes in every case.
                    if (House.UserDataResources.IsEnougth(UserResourceType.Diamond, 1)) {
                        House.UserDataResources.RefillStaminaByDiamond(null);
                    }
                    else {
                        Window.WindowShow(WindowID.DiamondShop);
                    }
                }
                Close();
            });

            item.Subscribe(() => {
                if (!House.UserDataResources.HasMaxStamina()) {
                    House.UserDataItem.UseItemStaminaRefill();
                }
                Close();
            });
        }

		public static void ShowPopup() {
			// Queued by ID alone, since this popup takes no data.
			Enqueue(PopupID.StaminaRefill);
		}

		protected override void Show() {
			int amount = House.UserDataItem.GetItemCount(Item.UniqKey.StaminaRefill);
            // The item button is enabled only when at least one item is held.
            item.SetState(amount > 0);
            itemCount.text = amount.ToString();
            diamondCount.text = House.UserDataResources.GetResource(UserResourceType.Diamond).ToString();
        }
	}
}
