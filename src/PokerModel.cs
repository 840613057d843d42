/*
 * Plain save containers. PokerSave holds the number of started rounds, the filled seats, each
 * player's behaviour and the current PokerRoundObject, which nests a PokerTurnObject and the
 * players' actions. PokerModel has no members.
 */
using System.Collections.Generic;

public class PokerModel
{
}

public class PokerSave
{
    public int roundsStarted;
    public List<int> filledSeats;
    public PokerRoundObject roundObj;
    public List<PlayerBehavior> playerBehavior;
}

public class PokerRoundObject
{
    public PokerTurnObject turnObj;
    public int relevantBet;
    public int BigBlindAmount;
    public List<PlayerAction> playersPlaying;
    public int playersPlayingAmount;
    public int totalTableBet;
}
