// Stand-in for com.unity.mobile.notifications (Android): a device that keeps the scheduled notifications in a list.
using System;
using System.Collections.Generic;

namespace Unity.Notifications.Android
{
    public enum Importance
    {
        High
    }

    public struct AndroidNotificationChannel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Importance Importance { get; set; }
    }

    public struct AndroidNotification
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string SmallIcon { get; set; }
        public string LargeIcon { get; set; }
        public DateTime FireTime { get; set; }
        public bool ShouldAutoCancel { get; set; }
    }

    public static class AndroidNotificationCenter
    {
        // What is scheduled now.
        public static List<AndroidNotification> Scheduled = new List<AndroidNotification>();

        static readonly Dictionary<string, AndroidNotificationChannel> channels = new Dictionary<string, AndroidNotificationChannel>();
        static readonly List<int> scheduledIds = new List<int>();
        static int lastId;

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            channels[channel.Id] = channel;
        }

        /// <summary>
        /// channelId is ignored and never checked against the registered channels, while on Android
        /// the notification is posted to that channel. Ids here count up from 1.
        /// </summary>
        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            int id = ++lastId;
            Scheduled.Add(notification);
            scheduledIds.Add(id);
            Console.WriteLine("[Notification] " + notification.Title + " | " + notification.Text + " | " + notification.FireTime);
            return id;
        }

        public static void CancelScheduledNotification(int id)
        {
            int index = scheduledIds.IndexOf(id);
            if (index >= 0)
            {
                scheduledIds.RemoveAt(index);
                Scheduled.RemoveAt(index);
            }
        }

        public static void CancelAllScheduledNotifications()
        {
            scheduledIds.Clear();
            Scheduled.Clear();
        }

        // This device keeps no shown notifications, so cancelling all is cancelling the scheduled ones.
        public static void CancelAllNotifications()
        {
            CancelAllScheduledNotifications();
        }

        internal static void Reset()
        {
            channels.Clear();
            CancelAllScheduledNotifications();
            lastId = 0;
        }
    }
}
