/*
 * Serializable notification record; id is set once the notification is scheduled.
 */
using System;

[Serializable]
public class LocalNotificationData {
    public LocalNotificationType type;
    public bool active;
    public string message;
    public int notifyTime;
    public int id;
    public string title = "Poker World";
}
