namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// Colours of the line swoosh; the lower-case name is the Spine skin name.
    /// </summary>
    public enum SwooshColor
    {
        Blue,
        Green,
        Red,
        Yellow
    }
}
