/*
 * Serializable state of one blackjack game: the dealer, the seated players, whose turn and hand it
 * is, the round state and the bet limits. The manager saves it as JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BlackjackGameData
{
    public int gameId;
    public BlackjackPlayerInfo DealerInfo = new BlackjackPlayerInfo();
    public List<BlackjackPlayerInfo> Players = new List<BlackjackPlayerInfo>();
    public List<BlackjackPlayerInfo> TotalPlayers = new List<BlackjackPlayerInfo>();
    public int CurrentPlayersTurn;
    public int CurrentHandTurn;
    public BlackjackState State;
    public int PlayersFoldedBettingRound;
    public long chipBet;
    public long minBetAmount;
    public long maxBetAmount;
    /// <summary>
    /// Wrapped because Unity's JsonUtility does not serialize a list of lists directly.
    /// </summary>
    public List<ListWrapper> BetChipValues;
    
}
