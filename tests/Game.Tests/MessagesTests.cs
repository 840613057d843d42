using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>Personal messages, the notification queue and local notifications.</summary>
[Collection("game")]
public class MessagesTests
{
    [Fact]
    public void TheBuddysIntroTipOpensItsSpotAndPausingSchedulesTheComeBackNotifications()
    {
        using var run = new GameRun();
        // The first start plays the world intro; when it ends the buddy's intro tip appears.
        Assert.False(MenuManager.Instance.MenuOpen("PersonalMessageMenu"));
        run.Wait(45);
        Assert.True(MenuManager.Instance.MenuOpen("PersonalMessageMenu"));
        Assert.Contains("I'll help you", run.Show());

        run.Tap("RightButton");
        run.Wait(1);
        Assert.False(MenuManager.Instance.MenuOpen("PersonalMessageMenu"));
        Assert.Contains("SpotInfoPopup/Popup/topText: MIAMI", run.Show());

        // Pausing schedules the four come-back reminders (1, 3, 7 and 14 days); resuming cancels them.
        int before = EtceteraAndroid.ScheduledNotifications.Count;
        Host.SendPause(true);
        var scheduled = EtceteraAndroid.ScheduledNotifications.Skip(before).ToList();
        Assert.Equal(new long[] { 86400, 259200, 604800, 1209600 }, scheduled.Select(n => n.secondsFromNow));
        Host.SendPause(false);
        Assert.All(scheduled, n => Assert.Contains(n.requestCode, EtceteraAndroid.CancelledNotifications));
    }

    [Fact]
    public void NotificationsWaitBehindALockAndShowOneAtATime()
    {
        using var run = new GameRun();
        NotificationManager notifications = NotificationManager.Instance;
        NotoriousPlayer buddy = BuddyManager.Instance.buddy;
        notifications.AddLock("test");
        MessageCenterMenu.Instance.AddMessage(buddy, "NOTORIOUS_CONGRATS_1", true, 1.5f);
        MessageCenterMenu.Instance.AddMessage(buddy, "NOTORIOUS_CONGRATS_1", true, 1.5f);
        run.Wait(3);
        Assert.False(MenuManager.Instance.MenuOpen("MessageNotification"));
        Assert.Equal(2, notifications.GetNotificationAmount());

        // Released: the first shows 1.5 s later; the second waits until it is closed.
        notifications.RemoveLock("test");
        run.Wait(1.7f);
        Assert.True(MenuManager.Instance.MenuOpen("MessageNotification"));
        Assert.Contains("Congratulations on your progress", run.Show());
        Assert.Equal(2, notifications.GetNotificationAmount());

        // A click on the banner opens the message center with both messages, and the second banner follows.
        run.Tap("MessageNotification");
        run.Wait(1);
        Assert.True(MenuManager.Instance.MenuOpen("MessageCenterMenu"));
        Assert.Equal(2, Object.FindObjectsOfType<MessageObjectUI>().Length);
        Assert.True(MenuManager.Instance.MenuOpen("MessageNotification"));
        Assert.Equal(1, notifications.GetNotificationAmount());
    }
}
