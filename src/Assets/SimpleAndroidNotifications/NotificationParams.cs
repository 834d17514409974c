using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// Notification params object, has all the properties needed to create a new notification.
    /// Calling an empty default constructor will create a default notification params object with some default values.
    /// </summary>
    public class NotificationParams
    {
        /// <summary>
        /// Notification id, this id will allow you to change notification after it was sent.
        /// For existing notification update with same id length and sound will be ignored.
        /// </summary>
        public int Id;

        /// <summary>
        /// Delay before displaying notification, does not affect data update, remove notification call
        /// </summary>
        public TimeSpan Delay;

        /// <summary>
        /// Main text of the notification, shown right after app name
        /// </summary>
        public string Title;

        /// <summary>
        /// Description of the notification, second line of text
        /// </summary>
        public string Message;

        /// <summary>
        /// Short version of the text you send, may not be shown on some devices
        /// </summary>
        public string Ticker;

        /// <summary>
        /// Status bar icon
        /// </summary>
        public NotificationIcon SmallIcon;

        /// <summary>
        /// When icon is colored, each pixel's alpha value is taken into account. You can set custom color value, that will be used
        /// instead of the original color of the each pixel. It is recommended to pass white color
        /// </summary>
        public Color SmallIconColor;

        /// <summary>
        /// Icons from drawable folders, gif support not tested very well
        /// </summary>
        public string LargeIcon;

        /// <summary>
        /// Defines whether sound should be played with notification
        /// </summary>
        public bool Sound = true;

        /// <summary>
        /// Defines whether notification should vibrate the device
        /// </summary>
        public bool Vibrate = true;

        /// <summary>
        /// Defines whether notification should use the device light
        /// </summary>
        public bool Light = true;

        /// <summary>
        /// Default Empty Constructor.
        /// </summary>
        public NotificationParams(){}
    }
}
