/*
 * Converts between reputation and levels using the cumulative thresholds in LevelConfig.levelData,
 * where entry i is the reputation at which level i+1 begins. ReputationToLevel and
 * LevelToReputation look levels up in that table, the progress methods subtract reputation from a
 * threshold, and GetCalculatedReputationProgress maps reputation linearly onto 0..1. The user's
 * level and reputation come from LevelManager and PlayerManager.
 */
using System.Collections.Generic;

public class LevelCalculators
{
    public static float GetProgressUntilNextLevel()
    {
        return CalculateProgress(LevelManager.Instance.GetUserLevel(), PlayerManager.Instance.UserInfo.Reputation);
    }

    public static float GetProgressUntilNextLevel(int level)
    {
        return CalculateProgress((level - 1), PlayerManager.Instance.UserInfo.Reputation);
    }

    /// <summary>
    /// Returns LEVELS[level] minus reputation, which is the reputation still missing for level+1;
    /// level 30 uses the last entry, and levels at or below 0 use the first. Example: level 3 with
    /// reputation 550 gives 1000 - 550 = 450.
    /// </summary>
    static float CalculateProgress(int level, float reputation)
    {
        List<int> LEVELS = LevelConfig.levelData;

        if (level == 30)
        {
            return LEVELS[level - 1] - reputation;
        }
        else if (level <= 0)
        {
            return LEVELS[0] - reputation;
        }
        else
        {
            return LEVELS[level] - reputation;
        }
    }

    public static int GetLevelNeededForReputation(float reputation)
    {
        return ReputationToLevel(reputation) - LevelManager.Instance.GetUserLevel();
    }

    public static float GetProgressUntilChosenReputation(float reputation)
    {
        return reputation - PlayerManager.Instance.UserInfo.Reputation;
    }

    /// <summary>
    /// Maps reputation onto 0..1 between the thresholds of currentLevel and the next level, or
    /// across the previous band when isOldPreviousLevel is set; the level-30 branch tests the
    /// user's level, not currentLevel. Example: currentLevel 3 with reputation 750 gives (750 -
    /// 500) / (1000 - 500) = 0.5.
    /// </summary>
    public static float GetCalculatedReputationProgress(float reputation, int currentLevel, bool isOldPreviousLevel = false)
    {
        List<int> LEVELS = LevelConfig.levelData;

        //level 30
        if (LevelManager.Instance.GetUserLevel() == 30)
        {
            return GetCalculatedReputationProgress(reputation, LEVELS[LevelManager.Instance.GetUserLevel() - 1], LEVELS[LevelManager.Instance.GetUserLevel() - 1], 0, 1);
        }
        else if (isOldPreviousLevel)
        {
            return GetCalculatedReputationProgress(reputation, LEVELS[currentLevel - 2], LEVELS[currentLevel - 1], 0, 1);
        }
        else
        {
            return GetCalculatedReputationProgress(reputation, LEVELS[currentLevel - 1], LEVELS[currentLevel], 0, 1);
        }
    }

    public static bool IsOldReputationStillWithinLevel(float reputation, int level)
    {
        int repLevel = ReputationToLevel(reputation);

        if (level == repLevel)
        {
            return true;
        }

        return false;
    }

    public static float GetCalculatedReputationProgress(float reputation, float inMin, float inMax, float outMin, float outMax)
    {
        return ((reputation - inMin) * (outMax - outMin) / (inMax - inMin) + outMin);
    }

    /// <summary>
    /// Counts thresholds at or below reputation: 550 passes 0, 200 and 500, giving level 3, while
    /// negative reputation gives 0.
    /// </summary>
    public static int ReputationToLevel(float reputation)
    {
        List<int> LEVELS = LevelConfig.levelData;

        int resultLevel = 0;

        for (int i = 0; i < LEVELS.Count; i++)
        {
            if (LEVELS[i] <= reputation)
            {
                resultLevel++;
            }
        }

        return resultLevel;
    }

    public static int LevelToReputation(int level)
    {
        List<int> LEVELS = LevelConfig.levelData;

        if (level <= 0)
        {
            return LEVELS[0];
        }

        return LEVELS[level - 1];
    }
}
