/*
 * The three HUD counters: chips, tickets and reputation.
 */
using UnityEngine;


public enum HUDValues
{
    CHIPS,
    TICKETS,
    REPUTATION
}
