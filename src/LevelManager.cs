using System.Collections.Generic;

/// <summary>
/// The user's level, read from reputation against LevelConfig, and the "progress/total" figures
/// the HUD shows within a level. Raises GameEvents.UserLevelUp when reputation crosses a level.
/// </summary>
public class LevelManager : Singleton<LevelManager>
{
    /// <summary>
    /// One level per LevelConfig.levelData entry.
    /// </summary>
    public const int MAX_LEVEL = 30;

    public void Init()
    {
        GameEvents.OnUserReputationChanged += OnUserReputationChanged;
    }

    public override void OnDestroy()
    {
        GameEvents.OnUserReputationChanged -= OnUserReputationChanged;
        base.OnDestroy();
    }

    private void OnUserReputationChanged(float before, float current)
    {
        int level = LevelCalculators.ReputationToLevel(current);
        if (level > LevelCalculators.ReputationToLevel(before))
        {
            GameEvents.UserLevelUp(level);
        }
    }

    public int GetUserLevel()
    {
        return LevelCalculators.ReputationToLevel(PlayerManager.Instance.UserReputation);
    }

    /// <summary>
    /// Reputation gained since the start of the given level, e.g. 350 at level 2 (from 200) gives
    /// 150.
    /// </summary>
    public int GetDisplayProgressByLevel(float reputation, int level)
    {
        return (int)(reputation - LevelCalculators.LevelToReputation(level));
    }

    /// <summary>
    /// Reputation the given level spans, e.g. level 2 (200 to 500) gives 300.
    /// </summary>
    public int GetDisplayTotalProgressByLevel(int level)
    {
        List<int> levels = LevelConfig.levelData;
        return levels[level] - levels[level - 1];
    }

    /// <summary>
    /// The HUD label for the user's level: "progress/total" (shortened on 4:3 screens), or the
    /// max-level text at the top level.
    /// </summary>
    public string GetDisplayProgress()
    {
        int level = GetUserLevel();
        if (level >= MAX_LEVEL)
        {
            return LanguageManager.GetText("MAX_LEVEL").ToUpper();
        }

        int progress = GetDisplayProgressByLevel(PlayerManager.Instance.UserReputation, level);
        int total = GetDisplayTotalProgressByLevel(level);
        if (GameManager.Instance.IsAspectRatio(4, 3))
        {
            return UITools.ShortFormatNumber(progress) + "/" + UITools.ShortFormatNumber(total);
        }

        return progress + "/" + total;
    }
}
