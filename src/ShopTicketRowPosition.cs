/*
 * Depth of a shop ticket row, from back to front.
 */
using UnityEngine;


public enum ShopTicketRowPosition
{
    Back, Middle, Front
}
