/*
 * Bundles a player's chosen PokerAction, the chips added and the player id, all set by the
 * constructor.
 */
using UnityEngine;

public class PlayerDecideVO
{
    public PokerAction action;
    public long addChips;
    public int playerId;
    public PlayerDecideVO(PokerAction action, long addChips, int playerId)
    {
        this.action = action;
        this.addChips = addChips;
        this.playerId = playerId;
    }
}
