/*
 * Action values that open a menu rather than a map spot.
 */
using UnityEngine;

public class MessageAction
{
    public const string NOTORIOUS_MENU = "notoriousMenu";
    public const string STATUSSYMBOL_MENU = "statusSymbolMenu";
}
