// Stand-in for the Android notification plug-in (Assets.SimpleAndroidNotifications), a device
// service: it keeps and prints the scheduled notifications instead of posting them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell }

    public static class NotificationManager
    {
        public static readonly Dictionary<int, string> Scheduled = new Dictionary<int, string>();
        static int lastId;

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            Scheduled[++lastId] = message;
            Console.WriteLine($"notification {lastId} in {delay}: {title}: {message}");
            return lastId;
        }

        public static void Cancel(int id)
        {
            Scheduled.Remove(id);
            Console.WriteLine($"notification {id} cancelled");
        }
    }
}
