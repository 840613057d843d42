/*
 * Describes one pot: its chips, the bet to match, who can win it and who won.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class PokerPotInfo {
    public long PotAmount;
    public long AmountToMatch;
    public List<PokerPlayerInfo> EligiblePlayers = new List<PokerPlayerInfo>();
    public List<PokerHandInfo> Winners;
    public int winnersHandValue;
}
