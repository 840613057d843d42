namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// States of the slot engine; Engine.ChangeState runs the handler of each.
    /// </summary>
    public enum State
    {
        STARTING,
        STOPPING,
        BETTING,
        SPINNING,
        SHOW_WINNINGS,
        BANKRUPTCY
    }
}
