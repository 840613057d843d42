/*
 * Holds the serializable record of the last hand: each player's cards, best-hand cards, hand value
 * and chips won, plus the cards on the table. LastHandResultData also acts as its own comparer, so
 * a list of results can be sorted with the strongest hand first. Ties are broken first by the
 * winning cards, compared position by position, and then by chips won.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class LastHandResultDataList {
    public List<LastHandResultData> lastHandResultDataList = new List<LastHandResultData>();
    public List<CardInfo> cardsOnTable = new List<CardInfo>();
}


[Serializable]
public class LastHandResultData : IComparer<LastHandResultData> {
    /// <summary>
    /// player id
    /// </summary>
    public int playerID;
    public string playerName;
    /// <summary>
    /// all 5 player hand cards
    /// </summary>
    public List<CardInfo> handCards = new List<CardInfo>();

    /// <summary>
    /// cards that helped to create best hand possible //ex: 2 pairs
    /// </summary>
    public List<CardInfo> winningCards = new List<CardInfo>();


    /// <summary>
    /// value of the players hand //ex: 2 pair
    /// </summary>
    public HandValue handValue;

    /// <summary>
    /// chips won in pot
    /// </summary>
    public long chipsWon;

    /// <summary>
    /// Returns a negative value when p1 should come first, so sorting gives descending order. For
    /// example, a higher handValue for p1 gives -1 and p1 sorts ahead. Card values are checked only
    /// when the hand values tie, and chips only when the card values also tie.
    /// </summary>
    public int Compare(LastHandResultData p1, LastHandResultData p2) {
        int comparisonResult = CompareByHandValue(p1, p2);
        if (comparisonResult == 0) {
            // compare card values
            comparisonResult = CompareCardValuesOfHand(p1, p2);
            if (comparisonResult == 0) {
                return CompareChipsWon(p1, p2);
            } else {
                return comparisonResult;
            }
        } else {
            return comparisonResult;
        }
    }

    private int CompareByHandValue(LastHandResultData p1, LastHandResultData p2) {
        if (p1.handValue > p2.handValue) {
            return -1;
        }
        if (p1.handValue < p2.handValue) {
            return 1;
        }
        return 0;
    }

    private int CompareCardValuesOfHand(LastHandResultData p1, LastHandResultData p2) {
        // Loops over p1's winningCards only, and the first differing Value decides the result. For
        // example, pairs of 9 against pairs of 7 return -1 at index 0.
        for (int i = 0; i < p1.winningCards.Count; i++) {
            if (p1.winningCards[i].Value > p2.winningCards[i].Value) {
                return -1;
            }
            if (p1.winningCards[i].Value < p2.winningCards[i].Value) {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Like the other tiers, the larger chipsWon sorts first.
    /// </summary>
    private int CompareChipsWon(LastHandResultData p1, LastHandResultData p2) {
        if (p1.chipsWon > p2.chipsWon) {
            return -1;
        }
        if (p1.chipsWon < p2.chipsWon) {
            return 1;
        }
        return 0;
    }
}
