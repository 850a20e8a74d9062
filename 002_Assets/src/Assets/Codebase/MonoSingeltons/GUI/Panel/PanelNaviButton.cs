/*
 * Binds a UI button to a panel ID: Subscribe wires a click to run the OnClick hook, then passes
 * the serialized ID to the caller's callback. The friend variant shows a new-request marker on
 * Awake and hides it once clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace MaisonGUI
{
    [RequireComponent(typeof(Button))]
    public class PanelNaviButton : BriteVel.MonoCached
    {
        [SerializeField]
        private PanelID panelType;

        [SerializeField]
        public GameObject maskImage;

        public PanelID PanelType {
            get {
                return panelType;
            }
        }

        public void Subscribe (Action<PanelID> callback)
        {
            Button button = gameObject.GetComponent<Button> ();
            // Clearing listeners first makes repeated Subscribe calls replace the callback instead
            // of stacking them.
            button.onClick.RemoveAllListeners ();
            button.onClick.AddListener (() =>
            {
                OnClick ();
                callback (panelType);
            });
        }

        protected virtual void OnClick ()
        {
        }
    }

    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class PanelNaviButtonFriend : PanelNaviButton
    {
        [SerializeField]
        private GameObject newIcon;

        protected override void Awake ()
        {
            bool flag = false;
            flag = House.UserDataFriends.HasNewRequest ();
            // Shown only if friend data reports a new request when the button wakes.
            newIcon.SetActive (flag);
        }

        protected override void OnClick ()
        {
            newIcon.SetActive (false);
        }
    }
}
