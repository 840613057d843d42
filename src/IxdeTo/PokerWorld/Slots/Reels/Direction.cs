namespace IxdeTo.PokerWorld.Slots.Reels
{
    /// <summary>
    /// Reel spin direction. Reel casts it to the ScrollRect's target vertical position, so the
    /// values are that position: 1 (top) moves the symbols down, 0 (bottom) moves them up.
    /// </summary>
    public enum Direction
    {
        DOWNWARDS = 1,
        UPWARDS = 0
    }
}
