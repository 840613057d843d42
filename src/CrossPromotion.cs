/*
 * Serializable data for cross promotion: an end-game entry and a list of regional entries, each
 * with an enabled flag and a min/max paying-segment range, plus per-player save data holding a
 * cooldown end time, a shown count and a stop flag.
 */
using System.Collections.Generic;

[System.Serializable]
public class CrossPromotionData
{
    public EndGameCrossPromotion endGameCrossPromotion;
    /// <summary>
    /// Starts as an empty list, not null, for when nothing fills it.
    /// </summary>
    public List<RegularCrossPromotion> regularCrossPromotionList = new List<RegularCrossPromotion>();
}

[System.Serializable]
public class EndGameCrossPromotion
{
    public bool enabled;
    public bool showAtStart;

    public int minPayingSegment;
    public int maxPayingSegment;
}

[System.Serializable]
public class RegularCrossPromotion
{
    public int region;
    public bool enabled;

    public int percentageShow;

    public int interval;

    public int minPayingSegment;
    public int maxPayingSegment;
}

[System.Serializable]
public class CrossPromotionSaveData
{
    public int cooldownEndTime;
    public int amountShown;
    public bool stopShowing;
}
