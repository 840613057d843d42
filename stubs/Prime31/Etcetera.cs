// Stand-in for Prime31's Etcetera plugin for Android (local notifications): records and logs scheduled and cancelled notifications; nothing is shown.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class AndroidNotificationConfiguration
    {
        public long secondsFromNow;
        public string title;
        public string subtitle;
        public string tickerText;
        public string smallIcon;
        public string largeIcon;
        public int color;
        /// <summary>The id scheduleNotification gave it.</summary>
        public int requestCode;

        public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
        {
            this.secondsFromNow = secondsFromNow;
            this.title = title;
            this.subtitle = subtitle;
            this.tickerText = tickerText;
        }
    }

    public static class EtceteraAndroid
    {
        /// <summary>Every notification scheduled, oldest first (for tests).</summary>
        public static readonly List<AndroidNotificationConfiguration> ScheduledNotifications = new List<AndroidNotificationConfiguration>();
        /// <summary>Every id cancelled, oldest first (for tests).</summary>
        public static readonly List<int> CancelledNotifications = new List<int>();
        static int s_NextId = 1;

        public static int scheduleNotification(AndroidNotificationConfiguration config)
        {
            config.requestCode = s_NextId++;
            ScheduledNotifications.Add(config);
            Debug.Log("EtceteraAndroid stand-in: notification " + config.requestCode + " scheduled in " + config.secondsFromNow + " s: " + config.title + " / " + config.subtitle);
            return config.requestCode;
        }

        public static void cancelNotification(int notificationId)
        {
            CancelledNotifications.Add(notificationId);
            Debug.Log("EtceteraAndroid stand-in: notification " + notificationId + " cancelled");
        }
    }
}
