/*
 * Serializable holder for how many players raised in a turn.
 */
using System;

[Serializable]
public class PokerTurnObject
{
    public int playersRaised;
}
