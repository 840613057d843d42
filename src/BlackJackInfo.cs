/*
 * Tournament settings for a blackjack match, tagged with the blackjack type on construction.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BlackJackInfo : TournamentInfo
{
    public List<int> bettingAmounts;
    public int maxBetAmount;

    public BlackJackInfo()
    {
        tournamentType = TournamentType.BLACKJACK;
    }
}
