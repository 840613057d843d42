/*
 * Holds one seat's identity, chips and per-hand betting state, serializable for saving. Reset
 * clears the betting fields between hands, and the OnFire property keeps its value between 0 and
 * 100.
 */
using System.Collections.Generic;

[System.Serializable]
public class PokerPlayerInfo
{    
    public int PlayerId;
    public long TotalChips;
    public string Name;
    public long Stack;
    public int SeatIndex;
    public PokerAction LastAction;
    public long LastBet;
    public long RoundBet; // the amount added in a betting round
    public long TotalBet; // gesamte einsatz in der runde
    public List<CardInfo> HandCards = new List<CardInfo>(); 
    public PokerHandInfo LastHandResult;
    public int Level;
    public List<PokerAction> AvailableActions = new List<PokerAction>();
    public PlayerTypes PlayerType;
    public int LastRoundPlayed;
    public int RoundTimesRaised;
    public int TotalTimesRaised;
    public bool Folded;
    public bool AllIn;
    public bool BigStackBully;
    public bool LowOnChips;
    public float _onFire;
    /// <summary>
    /// Clamps on set: assigning 130 stores 100, and assigning -5 stores 0.
    /// </summary>
    public float OnFire
    {
        get
        {
            return _onFire;
        }
        set
        {
            _onFire = value;
            if (_onFire > 100)
            {
                _onFire = 100;
            }
            else if(_onFire < 0)
            {
                _onFire = 0;
            }
        }
    }

    public bool IsHuman;
    public HandValue HandValue;

    //rankings
    public int Rank;

    public PokerPlayerInfo()
    {        
    }

    /// <summary>
    /// Copies identity, chips, level, type and the human flag from a PlayerInfo; Stack, seat and
    /// betting fields keep their defaults.
    /// </summary>
    public PokerPlayerInfo(PlayerInfo playerInfo)
    {
        PlayerId = playerInfo.PlayerId;
        TotalChips = playerInfo.TotalChips;   
        Name = playerInfo.Name;
        Level = playerInfo.Level;
        PlayerType = playerInfo.PlayerType;
        IsHuman = playerInfo.IsHuman;
    }

    /// <summary>
    /// Only per-hand fields are cleared; Stack, TotalChips, OnFire, LastRoundPlayed and
    /// LastHandResult survive.
    /// </summary>
    public void Reset()
    {
        TotalBet = 0;
        RoundBet = 0;
        LastBet = 0;
        LastAction = PokerAction.NONE;
        Folded = false;
        AllIn = false;
        HandCards.Clear();
        RoundTimesRaised = 0;
        TotalTimesRaised = 0;
    }

    /// <summary>
    /// Formats a one-line summary of id, name, stack, human flag, last action and last bet.
    /// </summary>
    public override string ToString()
    {
        return string.Format("PlayerId:{0},Name:{1},Stack:{2},IsHuman:{3}, LastAction:{4}, LastBet:{5}",PlayerId, Name, Stack, IsHuman, LastAction, LastBet);
    }
}
