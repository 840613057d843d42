/*
 * Queues notification menus and shows them one at a time through MenuManager, first in first out.
 * A shown notification stays pending until NotificationClosed is called, and any held lock blocks
 * showing. Adding, closing and unlocking each reschedule processing after a delay: 0.33 s, or 1.5
 * s after a lock is released.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class NotificationManager : Singleton<NotificationManager>
{
    /// <summary>
    /// Names stay unique because AddLock skips ones already present.
    /// </summary>
    [SerializeField] private List<string> _locks = new List<string>();
    
    private List<Notification> _notificationQueue = new List<Notification>();

    private Notification _pendingNotification;

    public void AddNotification(Notification notification)
    {
        _notificationQueue.Add(notification);
        StopCoroutine("DelayedProcessQueue");
        StartCoroutine(DelayedProcessQueue(0.33f));
    }
    
    private void ProcessQueue()
    {
        // Shows only when no lock is held, nothing is pending and something is queued.
        if (_locks.Count > 0) return;
        
        if (_pendingNotification != null) return;
        
        if (_notificationQueue.Count == 0) return;
        
        _pendingNotification = _notificationQueue[0];
        
        _notificationQueue.RemoveAt(0);
        
        // The menu is opened by its Type's name.
        MenuManager.Instance.Show(_pendingNotification.notificationMenu.ToString(), _pendingNotification.menuArgs);
    }

    private IEnumerator DelayedProcessQueue(float delay = 0.33f)
    {
        yield return new WaitForSeconds(delay);
        ProcessQueue();
    }

    public void NotificationClosed()
    {
        _pendingNotification = null;
        StopCoroutine("DelayedProcessQueue");
        StartCoroutine(DelayedProcessQueue(0.33f));
    }

    /// <summary>
    /// Counts the shown notification plus those waiting.
    /// </summary>
    public int GetNotificationAmount() => (_pendingNotification == null ? 0 : 1) + _notificationQueue.Count;

    public void RemoveNotifications(Type menuType)
    {
        // Runs backwards so RemoveAt does not shift entries not yet checked; the shown
        // notification is untouched.
        for (int i = _notificationQueue.Count-1; i >= 0; i--)
        {
            if (_notificationQueue[i].notificationMenu == menuType) _notificationQueue.RemoveAt(i);
        }
    }

    public void RemoveAllNotifications()
    {
        // Clears only the waiting queue; a pending notification remains until closed.
        for (int i = _notificationQueue.Count-1; i >= 0; i--)
        {
            _notificationQueue.RemoveAt(i);
        }
    }

    public void AddLock(string lockName)
    {
        if (!_locks.Contains(lockName)) _locks.Add(lockName);
    }
        
    public void RemoveLock(string lockName)
    {
        if (_locks.Contains(lockName)) _locks.Remove(lockName);
        StopCoroutine("DelayedProcessQueue");
        StartCoroutine(DelayedProcessQueue(1.5f));
    }
}
