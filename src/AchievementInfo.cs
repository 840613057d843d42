/*
 * Serializable records for achievements: each entry holds its kind, progress toward a target,
 * completion, the match rules it checks and its per-platform ids. AchievementData wraps the list
 * and a migration flag for saving.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AchievementInfo
{
    public AchievementType type;
    public long progress;
    public long target;
    public bool completed;
    public string spotId;
    public List<CardInfo> cards;
    public bool offSuit;
    public bool offValue;
    public bool useHandValue;
    public HandValue handValue;
    public string GPGS_id;
    public string steam_id;
    public string GC_id;
}

public class AchievementData
{
    public List<AchievementInfo> achievementInfo;
    public bool existingChecked;
}
