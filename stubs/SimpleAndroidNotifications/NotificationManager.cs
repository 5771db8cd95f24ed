// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications): prints each notification that is scheduled, with its delay.
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell }

    public static class NotificationManager
    {
        static int lastId;

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            Console.WriteLine("Notification scheduled in " + delay + ": " + title + " - " + message);
            return ++lastId;
        }
    }
}
