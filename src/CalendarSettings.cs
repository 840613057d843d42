/*
 * Plain serializable data holder for one calendar's configuration: its id, title, time window,
 * asset URLs, image lists and colour strings, with no behaviour of its own.
 */
using System.Collections.Generic;

[System.Serializable]
public class CalendarSettings
{
    public int id;
    public string title;
    /// <summary>
    /// Start and end times are kept as raw strings, and nothing here parses or validates them.
    /// </summary>
    public string startTime;
    public string endTime;

    public string baseURL;
    public string rewardsURL;

    public List<string> borderImages;
    public List<string> specialImages;
    public List<string> specialNames;
    public List<int> specialIndex;

    public string chestAtlasURL;
    public string chipsImageURL;
    public string topImageURL;
    public string specialImageFinalDay;

    public string titleColor;
    public string activeDayColor;
    public string activeDayBgColor;
    public string standardDayBgColor;
    public string weekendDayBgColor;
    public string festiveDayBgColor;
    public string missedDayBgColor;
    public string standardDayFillColor;
    public string weekendDayFillColor;
    public string festiveDayFillColor;
}
