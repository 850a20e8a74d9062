/*
 * Opens the stamina refill popup on click only when the player's stamina is below its maximum; at
 * full stamina the click does nothing.
 */
using BriteVel;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using EldeVio;
using EldeVio.House;

namespace MaisonGUI
{
    [RequireComponent(typeof(Button))]
    public class StaminaRefillButton : MonoCached
    {
        protected override void Awake()
        {
            base.Awake();
            var btn = GetComponent<Button>();
            btn.onClick.AddListener(ButtonCallback);
        }

        private void ButtonCallback()
        {
            if (!House.UserDataResources.HasMaxStamina())
            {
                PopupStaminaRefill.ShowPopup();
            }
        }
    }
}
