/*
 * Schedules a local notification, through the UTNotifications plugin, for the time when stamina
 * will be full again. The static constructor initializes the plugin, enables notifications and
 * activates the stamina notice. The first use of any member, even the empty Init, therefore does
 * all of this setup. Active notices live in noticeList, keyed by NoticeType. On each resource
 * update, the Stamina notice schedules or cancels its notification. DeActivate and DestroyAll
 * cancel that notification and unsubscribe the notice.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PushNoticeManager
{
    public enum NoticeType 
    {
        Stamina, 
    }

    private static Dictionary<NoticeType, ANotice> noticeList = new Dictionary<NoticeType, ANotice>();

    static PushNoticeManager()
    {
        UTNotifications.Manager instance = UTNotifications.Manager.Instance;

        var makeItQuiet = true;
        var result = instance.Initialize(makeItQuiet, 0, false);
        UnityEngine.Debug.Log("UTNotifications Initialize: " + result);

        UTNotifications.Manager.Instance.SetNotificationsEnabled(true);
        
        Activate(NoticeType.Stamina);
	}

    static public void Init()
    {
    }

    static public void DestroyAll()
    {
        foreach (KeyValuePair<NoticeType, ANotice> kp in noticeList)
            kp.Value.Destroy();

        noticeList.Clear();
    }

    static public void Activate(NoticeType type)
    {
        // A type that is already active is left alone, so noticeList holds at most one notice per
        // type.
        if (!noticeList.ContainsKey(type))
        {
            switch(type)
            {
                case NoticeType.Stamina: noticeList.Add(type, new Stamina()); break;
            }
        }
    }

    static public void DeActivate(NoticeType type)
    {
        if (noticeList.ContainsKey(type))
        {
            noticeList[type].Destroy();
            noticeList.Remove(type);
        }
    }

    abstract class ANotice
    {
        protected ANotice() { }

        /// <summary>
        /// Cancels the pending notification by the ID that the subclass supplies.
        /// </summary>
        virtual public void Destroy()
        {
            UTNotifications.Manager.Instance.CancelNotification(ID);
        }

        abstract protected int ID { get; }
    }

    class Stamina : ANotice, BriteVel.ISubscriberDataOnly<EldeVio.House.Resources>
    {
        public Stamina()
        {
            House.UserDataResources.Subscribe(this);
        }

        void BriteVel.ISubscriberDataOnly<EldeVio.House.Resources>.Event(EldeVio.House.Resources eventData)
        {
            int stamina = eventData.stamina.stamina;
            if (stamina < House.UserDataMaou.MaxStamina)
            {
                int interval = House.UserDataResources.StaminaRecoveryInterval;
                // This gives the milliseconds left until stamina reaches the maximum. The time
                // still needed for the missing points is reduced by the progress already made
                // toward the next point. For example, with a maximum of 10, stamina 7, an interval
                // of 300000 and 120000 elapsed, the result is 3 × 300000 − 120000 = 780000.
                int delayToThousand = (House.UserDataMaou.MaxStamina - stamina) * interval - eventData.stamina.milliElapsed;
                // The division is done on ints, so the result is truncated to whole seconds before
                // it is stored as a float: 780000 becomes 780.
                float second = delayToThousand / 1000;
                UTNotifications.Manager.Instance.ScheduleNotification((int)second, BriteVel.LocalManager.GetText("code.notification.staminaTitle"), BriteVel.LocalManager.GetText("code.notification.staminaMsg"), ID, (IDictionary<string, string>)null, "maisondemaou");
            }
            else
            {
                UTNotifications.Manager.Instance.CancelNotification(ID);
            }
        }
        protected override int ID
        {
            get { return 1; }
        }
        /// <summary>
        /// The notification is cancelled first, then the notice stops receiving resource updates,
        /// so no later event schedules it again.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            House.UserDataResources.UnSubscribe(this);
        }
    }

}
