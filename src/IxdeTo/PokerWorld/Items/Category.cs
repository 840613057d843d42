/*
 * The kinds of item that Item.category can hold.
 */
namespace IxdeTo.PokerWorld.Items
{
    public enum Category
    {
        CURRENCY,
        AVATARS,
        SPINTOKEN
    }
}
