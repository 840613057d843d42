/// <summary>
/// String constants for the ten hand ranks, plus a lazily built array that orders them from highest
/// card at index 0 to royal flush at index 9.
/// </summary>
public class HandNames
{
    public const string HIGHEST_CARD = "HighestCard";
    public const string PAIR = "Pair";
    public const string TWO_PAIR = "Two Pair";
    public const string THREE_OF_A_KIND = "ThreeOfaKind";
    public const string STRAIGHT = "Straight";
    public const string FLUSH = "Flush";
    public const string FULLHOUSE = "Fullhouse";
    public const string FOUR_OF_A_KIND = "FourOfaKind";
    public const string STRAIGHT_FLUSH = "StraightFlush";
    public const string ROYAL_FLUSH = "RoyalFlush";

    private static string[] _handNameArray;
    public static string[] HandNameArray
    {
        get
        {
            if (_handNameArray == null)
            {
                _handNameArray = new string[]
                {HIGHEST_CARD, PAIR, TWO_PAIR, THREE_OF_A_KIND, STRAIGHT, FLUSH, FULLHOUSE, FOUR_OF_A_KIND, STRAIGHT_FLUSH, ROYAL_FLUSH};
            }
            return _handNameArray;
        }
    }

    /// <summary>
    /// Maps a rank number to its name through HandNameArray; a number outside 0 to 9 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static string GetHandNameByNumber(int handNumber)
    {
        return HandNameArray[handNumber];
    }
}
