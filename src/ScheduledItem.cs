/*
 * Data shapes for scheduled content: a timed entry holding any payload, per-language texts, and a
 * scheduled offer with its colours, paying-segment range and product.
 */
using System.Collections.Generic;

public class ScheduledItem
{
    public string type;
    public string startTime;
    public string endTime;
    /// <summary>
    /// Untyped payload; callers must cast it.
    /// </summary>
    public object item;
}

[System.Serializable]
public class LanguageObj
{
    public string language;
    public string title;
    public string subtitle;
}

public class ScheduledOffer
{
    public string id;
    public string imageUrl;
    public int duration;
    public List<LanguageObj> languages;
    public string titleTextColor;
    public string subtitleTextColor;
    public string freeTextColor;
    public string backGradientColor;
    public string backgroundColor;
    public int increasePercentage;
    public int minPayingSegment;
    public int maxPayingSegment;
    public string productType;
    public string productId;
    public int productAmount;
}
