/*
 * Default is the first value, so an unset SpinButtonType.type means Default.
 */
namespace IxdeTo.PokerWorld.Slots.Buttons
{
    public enum Type
    {
        Default,
        FreeSpin
    }
}
