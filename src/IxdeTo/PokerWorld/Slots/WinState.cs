namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// Big win tiers. NORMAL comes first, so it is the default and shows no big win.
    /// </summary>
    public enum WinState
    {
        NORMAL,
        SUPER,
        MEGA,
        ULTRA
    }
}
