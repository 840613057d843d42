/*
 * Item ID strings for spin tokens, the two currencies, and custom and Christmas avatars. As const
 * fields, their values are copied into calling code at compile time, so changing one requires
 * rebuilding every assembly that uses it.
 */
namespace IxdeTo.PokerWorld.Items
{
    public class ItemId
    {
        public const string SPINTOKEN_SUPER = "superSpinToken";
        public const string SPINTOKEN_MEGA = "megaSpinToken";
        public const string SPINTOKEN_ULTRA = "ultraSpinToken";
        public const string CURRENCY_CHIPS = "currency_chips";
        public const string CURRENCY_TICKETS = "currency_tickets";
        public const string CUSTOM_AVATAR_1 = "custom_avatar_1";
        public const string CUSTOM_AVATAR_2 = "custom_avatar_2";
        public const string CHRISTMAS_AVATAR_1 = "christmas_avatar_1";
        public const string CHRISTMAS_AVATAR_2 = "christmas_avatar_2";
        public const string CHRISTMAS_AVATAR_3 = "christmas_avatar_3";
        public const string CHRISTMAS_AVATAR_4 = "christmas_avatar_4";
        public const string CHRISTMAS_AVATAR_5 = "christmas_avatar_5";
    }
}
