/*
 * Forwards clicks from the required Button to the single action given to Subscribe, which replaces
 * any earlier one, and writes a debug log line after each forwarded click. A click with no
 * subscriber does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace MaisonGUI
{
    /// <summary>
    /// Box button.
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class MagicUpgradeBtn : BriteVel.MonoCached
    {
        private System.Action callback;

        protected override void Awake()
        {
            base.Awake();
            GetComponent<Button>().onClick.AddListener(ButtonCallback);
        }

        public void Subscribe( System.Action callback)
        {
            this.callback = callback;
	    }

        private void ButtonCallback()
        {
            if( callback != null)
            {
                callback();
                Debug.Log ("Callback : selected unit :");
            }
        }
    }
}
