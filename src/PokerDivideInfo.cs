using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Structure which returns at EndGame State
/// </summary>
public class PokerDivideInfo{
    /// <summary>
    /// The player this entry is for.
    /// </summary>
    public PokerPlayerInfo PlayerInfo;  //PlayerInfo player
    public bool Winner;        //winner
    public long ChipsAmount; //amount of chips on a particular table for a particular player
    public List<CardInfo> ResultCards;
}
