/*
 * Opens the game settings popup whenever the attached Button is clicked, with the listener added
 * in Awake.
 */
using UnityEngine;

namespace MaisonGUI
{
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class GameSettingsButton : BriteVel.MonoCached
    {
        // Use this for initialization
        protected override void Awake()
        {
            base.Awake();
            UnityEngine.UI.Button btn = GetComponent<UnityEngine.UI.Button>();
            btn.onClick.AddListener(() =>
            {
                PopupGameSettings.ShowPopup();
            });
        }
    }
}
