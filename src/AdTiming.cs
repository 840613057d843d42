/// <summary>
/// Where an interstitial ad may be shown; AdManager keeps a match count per timing.
/// </summary>
public enum AdTiming
{
    POKER_START,
    POKER_START_SAVEGAME,
    POKER_END,
    BLACKJACK_START
}
