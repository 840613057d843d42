using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Poker hand ranks from high card to royal flush, weakest first, so a larger int means a stronger
/// hand.
/// </summary>
public enum HandValue
{
    HIGH_CARD,
    PAIR,
    TWO_PAIR,
    THREE_OF_KIND,
    STRAIGHT,
    FLUSH,
    FULL_HOUSE,
    FOUR_OF_A_KIND,
    STRAIGHT_FLUSH,
    ROYAL_FLUSH
}
