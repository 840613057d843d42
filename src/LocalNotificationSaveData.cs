/*
 * Serializable container for the stored local notification entries.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LocalNotificationSaveData
{
    public List<LocalNotificationData> notificationList = new List<LocalNotificationData>();
}
