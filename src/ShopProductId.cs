/// <summary>
/// Holds the store product identifiers as public static string fields, grouped into chip packs
/// 01–10, offer packs 01–10, ticket packs 06 and below, and spin packs numbered 01, 05 and 08. Each
/// value is a dotted reverse-domain string ending in the group name and a two-digit number, so the
/// field name and the string suffix match. The fields are static but neither const nor readonly, so
/// their values are read at run time and any code can reassign them. No instance of the class is
/// needed, and it has no methods.
/// </summary>
public class ShopProductId
{
    public static string CHIPSPACK_01 = "com.norvira.pokerworld.chipspack01";
    public static string CHIPSPACK_02 = "com.norvira.pokerworld.chipspack02";
    public static string CHIPSPACK_03 = "com.norvira.pokerworld.chipspack03";
    public static string CHIPSPACK_04 = "com.norvira.pokerworld.chipspack04";
    public static string CHIPSPACK_05 = "com.norvira.pokerworld.chipspack05";
    public static string CHIPSPACK_06 = "com.norvira.pokerworld.chipspack06";
    public static string CHIPSPACK_07 = "com.norvira.pokerworld.chipspack07";
    public static string CHIPSPACK_08 = "com.norvira.pokerworld.chipspack08";
    public static string CHIPSPACK_09 = "com.norvira.pokerworld.chipspack09";
    public static string CHIPSPACK_10 = "com.norvira.pokerworld.chipspack10";

    public static string OFFERPACK_01 = "com.norvira.pokerworld.offerpack01";
    public static string OFFERPACK_02 = "com.norvira.pokerworld.offerpack02";
    public static string OFFERPACK_03 = "com.norvira.pokerworld.offerpack03";
    public static string OFFERPACK_04 = "com.norvira.pokerworld.offerpack04";
    public static string OFFERPACK_05 = "com.norvira.pokerworld.offerpack05";
    public static string OFFERPACK_06 = "com.norvira.pokerworld.offerpack06";
    public static string OFFERPACK_07 = "com.norvira.pokerworld.offerpack07";
    public static string OFFERPACK_08 = "com.norvira.pokerworld.offerpack08";
    public static string OFFERPACK_09 = "com.norvira.pokerworld.offerpack09";
    public static string OFFERPACK_10 = "com.norvira.pokerworld.offerpack10";

    public static string TICKETPACK_01 = "com.norvira.pokerworld.ticketpack01";
    public static string TICKETPACK_02 = "com.norvira.pokerworld.ticketpack02";
    public static string TICKETPACK_03 = "com.norvira.pokerworld.ticketpack03";
    public static string TICKETPACK_04 = "com.norvira.pokerworld.ticketpack04";
    public static string TICKETPACK_05 = "com.norvira.pokerworld.ticketpack05";
    public static string TICKETPACK_06 = "com.norvira.pokerworld.ticketpack06";

    //Spin Pack
    public static string SPINPACK_01 = "com.norvira.pokerworld.spinpack01";
    public static string SPINPACK_05 =  "com.norvira.pokerworld.spinpack05";
    public static string SPINPACK_08 = "com.norvira.pokerworld.spinpack08";

}
