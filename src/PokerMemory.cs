/*
 * Tracks, for each player id, how often each poker action was taken, both overall and per round
 * state. It then averages the raise rate of the opponents at the table for the current round.
 * UpdateMemory feeds the counters, and getMemoryInfo reads them through calculateAverageRaised.
 * Players are created lazily, so any id can be queried.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PokerMemory {
    public Dictionary<int, PlayerMemory> _memory;

    public PokerMemory() {
        _memory = new Dictionary<int, PlayerMemory>();
    }

    /// <summary>
    /// Adds an empty PlayerMemory the first time an id is seen, so this never fails on an unknown
    /// id.
    /// </summary>
    public PlayerMemory GetPlayerMemory(int playerId) {
        if (!_memory.ContainsKey(playerId)) {
            _memory.Add(playerId, new PlayerMemory());
        }
        return _memory[playerId];
    }

    public void UpdateMemory(int playerId, PokerAction pokerAction, RoundState roundState) {
        PlayerMemory __memory = GetPlayerMemory(playerId);

        // Each action bumps its own counter and the matching total, both overall and for the given
        // round state.
        __memory.total[pokerAction]++;
        __memory.total.total++;

        MemoryTotals __roundTotals = __memory[roundState];
        __roundTotals[pokerAction]++;
        __roundTotals.total++;
    }

    public MemoryInfo getMemoryInfo(int __excludedPlayerId, PokerGameData pokerGameData) {

        float average = 0;
        float averageAsked = 0;
        float amount = 0;

        RoundState roundState = pokerGameData.RoundState;

        // Starts at index 1, so the player at index 0 is never counted; the excluded id is skipped
        // as well.
        for (int i = 1; i < pokerGameData.Players.Count; i++) {

            PokerPlayerInfo pokerPlayerInfo = pokerGameData.Players[i];
            if (pokerPlayerInfo.PlayerId != __excludedPlayerId) {

                bool hasCompletedAction = false;

                // An all-in always counts as having acted, and NONE never does. Any other action
                // counts only once the player's round bet has reached the current highest bet.
                if (pokerPlayerInfo.LastAction == PokerAction.ALLIN) {
                    hasCompletedAction = true;
                } else {
                    if (pokerPlayerInfo.LastAction == PokerAction.NONE) {
                        hasCompletedAction = false;
                    } else {
                        if (pokerPlayerInfo.RoundBet >= pokerGameData.CurrentRoundHighestBet) {
                            hasCompletedAction = true;
                        }
                    }
                }
                if (hasCompletedAction) {
                    MemoryAverageRaisedObject __MemoryAverageRaisedObject = this.calculateAverageRaised(this.GetPlayerMemory(pokerPlayerInfo.PlayerId), roundState);
                    // Players with fewer than 5 recorded actions this round are ignored. Their
                    // percentage would rest on too few samples, and a zero total would divide by
                    // zero.
                    if (__MemoryAverageRaisedObject.total >= 5) {
                        average += __MemoryAverageRaisedObject.perc;
                        averageAsked += __MemoryAverageRaisedObject.total;
                        amount++;
                    }
                }
            }

        }

        // Returns null when no player qualified, so callers must handle a missing result.
        if (amount == 0) {
            return null;
        }

        average /= amount;
        averageAsked /= amount;

        return new MemoryInfo() {
            average = average,
            averageAsked = averageAsked,
            amount = amount
        };
    }

    private MemoryAverageRaisedObject calculateAverageRaised(PlayerMemory playerMemory, RoundState roundState) {
        MemoryTotals __memoryTotals = playerMemory[roundState];

        MemoryAverageRaisedObject __MemoryAverageRaisedObject = new MemoryAverageRaisedObject();
        int __total = __memoryTotals.total;
        // Raises plus all-ins as a rounded percentage of all actions in this round. For example, 3
        // raises and 1 all-in out of 8 actions gives 400 / 8 = 50.
        float __perc = (float)Math.Round((__memoryTotals[PokerAction.RAISE] + __memoryTotals[PokerAction.ALLIN]) * 100 / (float)__total);

        __MemoryAverageRaisedObject.perc = __perc;
        __MemoryAverageRaisedObject.total = __total;

        return __MemoryAverageRaisedObject;
    }
}
