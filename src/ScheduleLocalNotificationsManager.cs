/*
 * Schedules four comeback notifications when the app is paused and cancels them when it resumes.
 * Each notification fires 1, 3, 7 or 14 days after TimeManager.RealTime. It takes its title and
 * message from SetTitle and SetMessage, which either announce a challenge from the player above
 * the user in the notorious list or draw a random localized text from a pool. The pool loses one
 * key per draw and is refilled on resume, so the notifications of one pause get different texts.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScheduleLocalNotificationsManager : Singleton<ScheduleLocalNotificationsManager>
{
    List<string> m_LocalNotificationMessages = new List<string>
    {
        "GET_USER_BACK_NOTIFICATION_1",
        "GET_USER_BACK_NOTIFICATION_2",
        "GET_USER_BACK_NOTIFICATION_3",
        "GET_USER_BACK_NOTIFICATION_4"
    };
    /// <summary>
    /// Delays in seconds, one per notification slot, in scheduling order.
    /// </summary>
    List<int> m_LocalNotificationTimers = new List<int>
    {
        86400,      //Default 1 day
		259200,     //Default 3 days
		604800,     //Default 7 days
		1209600     //Default 14 days
	};
    /// <summary>
    /// Set once a challenge message has been used; nothing in this class clears it, so only one
    /// scheduled notification per instance carries the challenge.
    /// </summary>
    bool m_NotoriousMessageActivated;

    List<LocalNotificationData> localNotificationData = new List<LocalNotificationData>();

    private void Awake()
    {
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            ScheduleFirstLocalNotification();
            ScheduleSecondLocalNotification();
            ScheduleThirdLocalNotification();
            ScheduleFourthLocalNotification();
        }
        else
        {
            UnScheduleFirstLocalNotification();
            UnScheduleSecondLocalNotification();
            UnScheduleThirdLocalNotification();
            UnScheduleFourthLocalNotification();

            // Restores all four keys so that the next pause can draw each of them again.
            m_LocalNotificationMessages = new List<string>
            {
                "GET_USER_BACK_NOTIFICATION_1",
                "GET_USER_BACK_NOTIFICATION_2",
                "GET_USER_BACK_NOTIFICATION_3",
                "GET_USER_BACK_NOTIFICATION_4"
            };
        }
    }
    private void ScheduleFirstLocalNotification()
    {
        // Each schedule call reads SetTitle before SetMessage; SetMessage sets the challenge flag,
        // so reversing the two would pair a challenge text with the generic title.
        string title = SetTitle();
        string message = SetMessage();

        int timer = TimeManager.Instance.RealTime + m_LocalNotificationTimers[0];
        LocalNotificationManager.Instance.ScheduleLocalNotification(LocalNotificationType.GET_USER_BACK_1, title, message, timer);
    }

    private void ScheduleSecondLocalNotification()
    {
        string title = SetTitle();
        string message = SetMessage();

        int timer = TimeManager.Instance.RealTime + m_LocalNotificationTimers[1];
        LocalNotificationManager.Instance.ScheduleLocalNotification(LocalNotificationType.GET_USER_BACK_2, title, message, timer);
    }

    private void ScheduleThirdLocalNotification()
    {
        string title = SetTitle();
        string message = SetMessage();

        int timer = TimeManager.Instance.RealTime + m_LocalNotificationTimers[2];
        LocalNotificationManager.Instance.ScheduleLocalNotification(LocalNotificationType.GET_USER_BACK_3, title, message, timer);
    }

    private void ScheduleFourthLocalNotification()
    {
        string title = SetTitle();
        string message = SetMessage();

        int timer = TimeManager.Instance.RealTime + m_LocalNotificationTimers[3];
        LocalNotificationManager.Instance.ScheduleLocalNotification(LocalNotificationType.GET_USER_BACK_4, title, message, timer);
    }

    private void UnScheduleFirstLocalNotification()
    {
        LocalNotificationManager.Instance.UnScheduleNotification(LocalNotificationType.GET_USER_BACK_1);
    }

    private void UnScheduleSecondLocalNotification()
    {
        LocalNotificationManager.Instance.UnScheduleNotification(LocalNotificationType.GET_USER_BACK_2);
    }

    private void UnScheduleThirdLocalNotification()
    {
        LocalNotificationManager.Instance.UnScheduleNotification(LocalNotificationType.GET_USER_BACK_3);
    }

    private void UnScheduleFourthLocalNotification()
    {
        LocalNotificationManager.Instance.UnScheduleNotification(LocalNotificationType.GET_USER_BACK_4);
    }
    private string SetTitle()
    {
        if(WorldManager.Instance != null && !m_NotoriousMessageActivated && NotoriousList.Instance.IsChallengeAvailable())
        {
            return NotoriousList.Instance.GetPlayerAboveUser().playerName;
        }

        return LanguageManager.GetText("POKER_WORLD");
    }
    private string SetMessage()
    {
        if (WorldManager.Instance != null && !m_NotoriousMessageActivated && NotoriousList.Instance.IsChallengeAvailable())
        {
            var player = NotoriousList.Instance.GetPlayerAboveUser();
            m_NotoriousMessageActivated = true;
            return NotoriousList.Instance.GetMessage(NotoriousList.NotoriousMessageType.CHALLENGE, player);
        }

        // Random.Range with int bounds excludes the upper bound, so the index stays below Count.
        // With an empty pool it yields 0, the clamp turns that into -1, and the empty check below
        // returns the first text before the index is ever used.
        int randomMessage = Random.Range(0, m_LocalNotificationMessages.Count);

        if (randomMessage >= m_LocalNotificationMessages.Count)
        {
            randomMessage = m_LocalNotificationMessages.Count - 1;
        }

        if(m_LocalNotificationMessages.Count == 0)
        {
            return LanguageManager.GetText("GET_USER_BACK_NOTIFICATION_1");
        }

        string returnString = m_LocalNotificationMessages[randomMessage];

        // Removing the drawn key keeps the remaining schedules in this pause from repeating it;
        // after four draws the pool is empty.
        m_LocalNotificationMessages.RemoveAt(randomMessage);

        return LanguageManager.GetText(returnString);
    }
}
