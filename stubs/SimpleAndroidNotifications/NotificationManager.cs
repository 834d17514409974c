// Stand-in for Simple Android Notifications' NotificationManager and NotificationIcon (the plugin's
// NotificationParams is the game's own src/Assets/SimpleAndroidNotifications/NotificationParams.cs):
// scheduled notifications are kept in NotificationManager.scheduled and logged; nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell,
        Star
    }

    public static class NotificationManager
    {
        public static List<NotificationParams> scheduled = new List<NotificationParams>();
        static int lastId;

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            NotificationParams p = new NotificationParams
            {
                Id = ++lastId,
                Delay = delay,
                Title = title,
                Message = message,
                Ticker = message,
                SmallIcon = smallIcon,
                SmallIconColor = smallIconColor
            };
            scheduled.Add(p);
            Debug.Log("Notification " + p.Id + " in " + delay.ToString(@"d\.hh\:mm\:ss") + ": " + title + " / " + message);
            return p.Id;
        }

        public static void CancelAll()
        {
            // Only the list is emptied here, while the plugin cancels the notifications already
            // scheduled on the device.
            scheduled.Clear();
            Debug.Log("Notifications cancelled");
        }
    }
}
