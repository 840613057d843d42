/*
 * Schedules and cancels Android local notifications through EtceteraAndroid in response to action
 * names routed by APIManager. ReportAction dispatches on the name. Scheduling writes the platform
 * id back onto the LocalNotificationData, and cancelling later reads that stored id, so a
 * notification must be scheduled here before it can be cleared.
 */
using System.Collections.Generic;
using Prime31;

public class AndroidLocalNotificationAPIProxy : IAPIProxy {
    /// <summary>
    /// Action names ReportAction handles; any other name falls through without effect.
    /// </summary>
    private List<string> _interestedActions = new List<string> {
        "lnScheduleNotification",
        "lnClearAllNotification",
        "lnClearNotification"
    };

    private int _instanceId;

    public int instanceId {
        get { return _instanceId; }
        set { _instanceId = value; }
    }

    public List<string> interestedActions {
        get { return _interestedActions; }
    }

    void IAPIProxy.Start()
    {
    }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        if (actionName == "lnScheduleNotification") {
            // args[0] must be the type each action expects: a wrong type throws
            // InvalidCastException and an empty args array throws IndexOutOfRangeException.
            ScheduleNotification((LocalNotificationData)args[0]);
        } else if (actionName == "lnClearAllNotification") {
            ClearAllNotifications((List<LocalNotificationData>)args[0]);
        } else if (actionName == "lnClearNotification") {
            ClearNotification((LocalNotificationData)args[0]);   
        }
    }

    private void ScheduleNotification(LocalNotificationData localNotificationData)
    {
        // The delay is notifyTime minus the current TimeManager RealTime, e.g. notifyTime 1000 and
        // RealTime 940 give 60.
        AndroidNotificationConfiguration configuration = new AndroidNotificationConfiguration(localNotificationData.notifyTime - TimeManager.Instance.RealTime, localNotificationData.title, localNotificationData.message, "")
        {
            smallIcon = "ln_small_icon",
            largeIcon = "",
            color = 0xd92153
        };
        // The returned id is stored on the caller's data object so ClearNotification can cancel it
        // later.
        localNotificationData.id = EtceteraAndroid.scheduleNotification(configuration);
    }

    private void ClearNotification(LocalNotificationData notification)
    {
        EtceteraAndroid.cancelNotification(notification.id);
        Singleton<APIManager>.Instance.CompleteAPIAction("lnClearNotification", this, "", notification);       
    }

    private void ClearAllNotifications(List<LocalNotificationData> notificationList)
    {
        // An empty list cancels nothing but still reports completion; a null list throws
        // NullReferenceException.
        for (int i = 0; i < notificationList.Count; i++) {
            EtceteraAndroid.cancelNotification(notificationList[i].id);
        }
        Singleton<APIManager>.Instance.CompleteAPIAction("lnClearAllNotification", this, "");
    }    
}
