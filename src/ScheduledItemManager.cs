/*
 * After a scene load, scans remote settings for scheduled items and reports each one whose start
 * and end window contains the current local time. Reports go to subscribers of
 * OnScheduledItemFound, with the item's type, its raw JSON and its end date. The parsed start and
 * end dates are stored in fields, which IsItemActive reads. Those fields hold the values of the
 * item currently being processed in the loop, so IsItemActive must be called right after they are
 * set.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class ScheduledItemManager : Singleton<ScheduledItemManager>
{
    public static ScheduledItemFoundDelegate OnScheduledItemFound;

    private string startDateScheduledItemString;
    private DateTime startDateScheduledItem;
    private string endDateScheduledItemString;
    private DateTime endDateScheduledItem;


    private void Start()
    {
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
    }

    private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        // Scanning only happens on a scene load that leaves StartScreen, and only once the intro
        // animation has finished.
        if (SceneLoader.Instance.PreviousSceneName != "StartScreen")
        {
            return;
        }
        if (!ClusterAnimationManager.IsIntroAnimationDone)
        {
            return;
        }

        // check for active scheduled items
        foreach (string key in RemoteSettings.GetKeys())
        {
            // Any key containing "SCHEDULED_" anywhere in its name counts as a scheduled item.
            // Keys with empty values are skipped.
            if (key.Contains("SCHEDULED_"))
            {
                string jsonString = RemoteSettings.GetString(key);
                if (!string.IsNullOrEmpty(jsonString))
                {
                    ScheduledItem scheduledItem = JsonUtility.FromJson<ScheduledItem>(jsonString);
                    startDateScheduledItemString = scheduledItem.startTime;
                    endDateScheduledItemString = scheduledItem.endTime;
                    // When parsing fails, only an error is logged. TryParse has already set the
                    // field to DateTime.MinValue, so a bad start date still passes the start
                    // check, while a bad end date makes the item inactive.
                    if (DateTime.TryParse(startDateScheduledItemString, out startDateScheduledItem))
                    {
                        startDateScheduledItem = DateTime.Parse(startDateScheduledItemString);
                    }
                    else
                    {
                        Debug.LogError("Could not parse startDateScheduledItem '" + startDateScheduledItemString + "'");
                    }
                    if (DateTime.TryParse(endDateScheduledItemString, out endDateScheduledItem))
                    {
                        endDateScheduledItem = DateTime.Parse(endDateScheduledItemString);
                    }
                    else
                    {
                        Debug.LogError("Could not parse endDateScheduledItem '" + endDateScheduledItemString + "'");
                    }

                    // Items are only checked and reported when at least one listener is
                    // subscribed.
                    if (OnScheduledItemFound != null)
                    {
                        if (IsItemActive(scheduledItem))
                        {
                            OnScheduledItemFound(scheduledItem.type, jsonString, endDateScheduledItem);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The start time is inclusive and the end time is exclusive, both compared against local
    /// DateTime.Now.
    /// </summary>
    private bool IsItemActive(ScheduledItem scheduledItem)
    {
        if ((DateTime.Now >= startDateScheduledItem) && DateTime.Now < endDateScheduledItem)
        {
            return true;
        }
        return false;
    }

    public delegate void ScheduledItemFoundDelegate(string type, string jsonString, DateTime endTime);
}
