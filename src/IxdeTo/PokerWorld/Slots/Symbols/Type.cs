namespace IxdeTo.PokerWorld.Slots.Symbols
{
    /// <summary>
    /// Symbol ids as the reel and pay-table configs number them. The ids are cast straight to this
    /// type, so only CHIP, the placeholder of empty highlight slots, needs a name.
    /// </summary>
    public enum Type
    {
        CHIP = 0
    }
}
