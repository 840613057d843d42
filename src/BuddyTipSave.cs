/*
 * Holds the tip list plus the latest lost match's id and amount.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuddyTipSave
{
    public List<BuddyTip> tips;
    public string latestLostMatchId;
    public int latestLostMatchAmount;
}
