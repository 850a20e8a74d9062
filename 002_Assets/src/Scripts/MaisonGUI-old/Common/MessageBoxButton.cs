/*
 * Mailbox entry button: a click opens the mail window, and bool events from House.UserDataPresent
 * show or hide the new-mail icon. It registers with House.UserDataPresent in Awake and unregisters
 * in OnDestroy.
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
    public class MessageBoxButton : BriteVel.MonoCached, BriteVel.ISubscriberDataOnly<bool>
    {
        /// <summary>
        /// Subscriber.
        /// </summary>
        void BriteVel.ISubscriberDataOnly<bool>.Event(bool eventData)
        {
            // UserDataPresent に登録されているものflags、最後の受け取りより新しいメールがあるか.
            m_IconNewMails.SetActive(eventData);
        }

        [SerializeField] GameObject m_IconNewMails;

        protected override void Awake()
        {
            base.Awake();
            GetComponent<Button>().onClick.AddListener(ButtonCallback);

            House.UserDataPresent.Subscribe(this);
        }

        private void ButtonCallback()
        {
            PopupMailbox.ShowMailWindow();
            // The icon is hidden as soon as the window opens and stays hidden until the next event
            // sets it again.
            m_IconNewMails.SetActive(false);
        }

        private void OnDestroy() {
            House.UserDataPresent.UnSubscribe(this);
        }
    }
}
