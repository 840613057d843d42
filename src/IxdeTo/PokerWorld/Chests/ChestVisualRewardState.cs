namespace IxdeTo.PokerWorld.Chests
{
    /// <summary>
    /// ANIMATING rewards animate themselves on Show; STATIC ones are animated by their owner.
    /// </summary>
    public enum ChestVisualRewardState
    {
        STATIC,
        ANIMATING
    }
}
