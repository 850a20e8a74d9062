/*
 * Opens the friends window on click, and shows the new-data icon whenever friend data reports
 * something new; this is checked at Start and on each enable.
 */
using UnityEngine;
using UnityEngine.UI;
using House;

namespace MaisonGUI
{
    [RequireComponent(typeof(Button))]
    public class MainMenuButtonFriends : MonoBehaviour
    {
        [SerializeField]
        GameObject newIcon;

        private void Start()
        {
            newIcon.SetActive(UserDataFriends.HasNewData());

            Button btn = GetComponent<Button>();
            btn.onClick.AddListener(() =>
            {
                Window.WindowShow(WindowID.FriendWindow);
            });
        }

        void OnEnable()
        {
            newIcon.SetActive(UserDataFriends.HasNewData());
        }
    }
}
