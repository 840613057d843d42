namespace IxdeTo.PokerWorld.Slots.Symbols
{
    /// <summary>
    /// Look of a symbol; each has its own sprite in the SymbolDictionary.
    /// </summary>
    public enum State
    {
        NORMAL,
        BLURRY,
        BLURRIER,
        HIGHLIGHTED,
        INACTIVE
    }
}
