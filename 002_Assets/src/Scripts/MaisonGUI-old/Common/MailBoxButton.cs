/*
 * Relays clicks from the required Button to one callback set through Subscribe. It can also switch
 * itself off by making the Button non-interactive and tinting its label with textColorDisable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace MaisonGUI
{
    /// <summary>
    /// Box button.
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class MailBoxButton : BriteVel.MonoCached
    {
        /// <summary>
        /// The text color disable.
        /// </summary>
        [SerializeField] Color textColorDisable;

        /// <summary>
        /// Holds a single action: each Subscribe replaces the previous one, and a click before any
        /// Subscribe does nothing.
        /// </summary>
        private System.Action callback;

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
            }
        }

        public void Subscribe(Action callback)
        {
            this.callback = callback;
	    }

        public void Disable()
        {
            GetComponent<Button>().interactable = false;
            // Only the first Text found on this object or its children is recolored.
            GetComponentInChildren<Text>().color = textColorDisable;
	    }
    }
}
