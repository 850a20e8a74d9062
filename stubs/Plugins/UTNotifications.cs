// Stand-in for the UTNotifications plug-in (UTNotifications.Manager): only what PushNoticeManager calls.
// Nothing is shown: scheduled and cancelled notifications are kept in memory, where tests can read them, and logged to stdout.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UTNotifications
{
    public class ScheduledNotification
    {
        internal ScheduledNotification(int id, string title, string text, int triggerInSeconds, IDictionary<string, string> userData, string profile)
        {
            Id = id; Title = title; Text = text; TriggerInSeconds = triggerInSeconds;
            TriggerAtUtc = DateTime.UtcNow.AddSeconds(triggerInSeconds);
            UserData = new ReadOnlyDictionary<string, string>(userData == null ? new Dictionary<string, string>() : new Dictionary<string, string>(userData));
            NotificationProfile = profile;
        }
        public int Id { get; private set; }
        public string Title { get; private set; }
        public string Text { get; private set; }
        public int TriggerInSeconds { get; private set; }
        public DateTime TriggerAtUtc { get; private set; }
        public IReadOnlyDictionary<string, string> UserData { get; private set; }
        public string NotificationProfile { get; private set; }
    }

    public class Manager
    {
        static readonly Manager instance = new Manager();
        public static Manager Instance { get { return instance; } }

        readonly Dictionary<int, ScheduledNotification> scheduled = new Dictionary<int, ScheduledNotification>();
        readonly List<int> cancelled = new List<int>();

        Manager()
        {
            Scheduled = new ReadOnlyDictionary<int, ScheduledNotification>(scheduled);
            CancelledIds = cancelled.AsReadOnly();
        }

        public IReadOnlyDictionary<int, ScheduledNotification> Scheduled { get; private set; }
        public IReadOnlyList<int> CancelledIds { get; private set; }
        public bool Initialized { get; private set; }
        public bool NotificationsEnabled { get; private set; } = true;

        public bool Initialize(bool willHandleReceivedNotifications, int startId, bool incrementalId)
        {
            Initialized = true;
            return true;
        }

        public void SetNotificationsEnabled(bool enabled) { NotificationsEnabled = enabled; }

        // A notification scheduled while notifications are disabled is dropped; one with the same id replaces the old one.
        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData, string notificationProfile)
        {
            if (!NotificationsEnabled) return;
            scheduled[id] = new ScheduledNotification(id, title, text, triggerInSeconds, userData, notificationProfile);
            Console.WriteLine("notification " + id + " scheduled in " + triggerInSeconds + " s: " + title + ": " + text);
        }

        public void CancelNotification(int id)
        {
            if (scheduled.Remove(id)) Console.WriteLine("notification " + id + " cancelled");
            cancelled.Add(id);
        }
    }
}
