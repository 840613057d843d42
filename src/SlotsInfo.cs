/*
 * Slots tournament info that sets its type to slots and holds the chosen bet amounts.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SlotsInfo : TournamentInfo
{
    public List<int> bettingAmounts;
    public SlotsInfo()
    {
        tournamentType = TournamentType.SLOTS;
    }


}
