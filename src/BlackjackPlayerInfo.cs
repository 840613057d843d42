/*
 * Seat state for one blackjack participant, built from a general PlayerInfo and reset between
 * rounds.
 */
using System.Collections.Generic;

[System.Serializable]
public class BlackjackPlayerInfo
{
    public int PlayerId;
    public long TotalChips;
    public long WonChips;
    public string Name;
    public int SeatIndex;
    public BlackjackAction LastAction;
    public long LastBet;
    public long TotalBet;
    public bool IsHuman;
    public List<BlackjackAction> AvailableActions = new List<BlackjackAction>();
    public List<BlackjackHandInfo> Hands = new List<BlackjackHandInfo>();

    public BlackjackPlayerInfo()
    {
    }

    /// <summary>
    /// Copies id, chips, name and human flag; seat index, bets and hands keep their defaults.
    /// </summary>
    public BlackjackPlayerInfo(PlayerInfo playerInfo)
    {
        PlayerId = playerInfo.PlayerId;
        TotalChips = playerInfo.TotalChips;
        Name = playerInfo.Name;
        IsHuman = playerInfo.IsHuman;
    }

    /// <summary>
    /// Clears bets, last action and hands, but keeps TotalChips and WonChips.
    /// </summary>
    public void Reset()
    {
        TotalBet = 0;
        LastBet = 0;
        LastAction = BlackjackAction.NONE;
        Hands.Clear();
    }
}
