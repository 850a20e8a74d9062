/*
 * Opens the window chosen in the inspector when the Button is clicked. With WindowID.Empty no
 * listener is added, so clicks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
    [RequireComponent(typeof(Button))]
    public class MainMenuButton : MonoBehaviour
    {
        [SerializeField]
        WindowID windowId;

        private void Start()
        {
            if (windowId != WindowID.Empty)
            {
                Button btn = GetComponent<Button>();
                btn.onClick.AddListener(() =>
                {
                    Window.WindowShow(windowId);
                });
            }
        }
    }
}
