/*
 * Serializable slots session state: total winnings, the current bet, and the offered bet amounts
 * with the selected index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

[Serializable]
public class GameData
{
    public long totalWinAmount;

    public long m_BetAmount;
    public int m_BettingAmountIndex;
    public List<int> m_BettingAmounts;
}
