/*
 * Saved daily-challenge state: the current challenge index and the cooldown and window end times,
 * compared against TimeManager.RealTime.
 */
using UnityEngine;


public class DailyChallengeData
{
    public int challengeIndex;
    public int challengesTotal = 7;

    public int cooldownEndTime;
    public int dailyChallengeEndTime;    
    public bool showNotifications = true;

    public bool IsPlayable
    {
        get {return Singleton<TimeManager>.Instance.RealTime > cooldownEndTime;}
    }    
}
