/*
 * Defines AmountRaisedInfo, whose raise counts default to 1 per turn and 3 overall, and States,
 * which names the four betting rounds.
 */
using UnityEngine;

public class AmountRaisedInfo
{
    public int timesRaisedInTurn = 1;
    public int timesRaised = 3;
}

public class States
{
    public const string PREFLOP = "preflop";
    public const string FLOP = "flop";
    public const string TURN = "turn";
    public const string RIVER = "river";
}
