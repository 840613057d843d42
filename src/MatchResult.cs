using System;

/// <summary>
/// Outcome of the last poker match, stored as JSON under "lastMatchInfo". placeNumber -1 means the
/// table was left or no place was found.
/// </summary>
[Serializable]
public class MatchResult
{
    public string spotId;
    public int placeNumber;

    public MatchResult(int placeNumber)
    {
        this.placeNumber = placeNumber;
    }
}
