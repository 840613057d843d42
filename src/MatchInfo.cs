/*
 * Serializable poker match settings that extend TournamentInfo with buy-in, table and reward
 * values. Both constructors set tournamentType to POKER, and ToString prints the spot id, poker
 * type and player count.
 */
using System;
using UnityEngine;

[Serializable]
public class MatchInfo : TournamentInfo
{
    public int players = 8;
    [Header("Buy in")]
    public long buyinChips;
    public int buyinTickets;
    public long reputationLock;
    [Header("Table info")]
    public PokerType pokerType;
    public TableSize tableSize = TableSize.FIVE;
    [Header("Rewards")]
    public int ticketReward;
    public long reputationReward;
    [HideInInspector]
    public long chipsReward;
    internal long calculatedChipsPrizePool;

    public MatchInfo()
    {
        this.tournamentType = TournamentType.POKER;
    }

    /// <summary>
    /// Field initializers still run first, so fields not assigned here, such as reputationLock and
    /// calculatedChipsPrizePool, keep their defaults. chipsReward is 0 when omitted.
    /// </summary>
    public MatchInfo(string spotId, PokerType pokerType, int matchCooldown, long buyinChips, int buyinTickets, int players, long minReputation, bool lockByReputation, TableSize tableSize, int ticketReward, long reputationReward, long chipsReward = 0)
    {
        this.spotId = spotId;
        this.pokerType = pokerType;
        this.buyinChips = buyinChips;
        this.buyinTickets = buyinTickets;
        this.players = players;
        this.tableSize = tableSize;
        this.ticketReward = ticketReward;
        this.chipsReward = chipsReward;
        this.reputationReward = reputationReward;

        this.tournamentType = TournamentType.POKER;
    }

    public override string ToString()
    {
        return $"id:{spotId}, pokerType:{pokerType}, players:{players}";
    }
}
