/*
 * Builds the tournament table with one default info object each for blackjack and slots, keyed by
 * tournament id.
 */
using System.Collections.Generic;
using UnityEngine;
public class TournamentConfig
{
    public Dictionary<TournamentID, TournamentInfo> tournaments;
    public TournamentConfig()
    {
        Dictionary<TournamentID, TournamentInfo> dictionary = new Dictionary<TournamentID, TournamentInfo>();
        dictionary.Add(TournamentID.BLACKJACK_0, new BlackJackInfo());
        dictionary.Add(TournamentID.SLOTS_0, new SlotsInfo());

        tournaments = dictionary;

    }
}
