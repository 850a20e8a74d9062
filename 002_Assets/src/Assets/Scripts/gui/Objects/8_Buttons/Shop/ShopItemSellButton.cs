/*
 * Forwards clicks on the required Button to one callback set through Subscribe; Awake attaches the
 * click listener, and a click before any Subscribe does nothing.
 */
using System;
using BriteVel;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
    [RequireComponent(typeof(Button))]
    public class ShopItemSellButton : MonoCached
    {
        Action callback;

        protected override void Awake()
        {
            base.Awake();
            GetComponent<Button>().onClick.AddListener(ButtonCallback);
        }

        private void ButtonCallback()
        {
            if (callback != null)
            {
                callback();
                Debug.Log("Callback : selected unit :");
            }
        }

        /// <summary>
        /// Replaces any earlier callback rather than adding to it.
        /// </summary>
        public void Subscribe(Action callback)
        {
            this.callback = callback;
        }
    }
}
