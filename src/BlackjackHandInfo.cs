/*
 * One blackjack hand: its cards, computed totals, bet and outcome flags. The constructor with
 * cards, AddCard and AddCards all recompute Splittable.
 */
using System.Collections.Generic;

[System.Serializable]
public class BlackjackHandInfo
{
    public int LowValue;
    public int HighValue;
    public bool Splittable;
    public bool Blackjack;
    public BlackjackResult Result;
    public BlackjackAction LastAction;
    public long Bet;
    public bool Split;
    public bool Doubled;
    public long WonChips;
    public List<CardInfo> Cards = new List<CardInfo>();
    public List<CardInfo> AddedCards = new List<CardInfo>();
    public List<int> HandValues = new List<int>();

    public BlackjackHandInfo()
    {
    }

    /// <summary>
    /// Keeps the passed list itself as Cards, so later changes to that list show in the hand.
    /// </summary>
    public BlackjackHandInfo(List<CardInfo> cards)
    {
        Cards = cards;
        AddedCards = new List<CardInfo>();
        SetSplittable();
    }

    /// <summary>
    /// Only a two-card hand gives up a card, its second, keeping the first; any other size returns
    /// null and leaves the hand unchanged.
    /// </summary>
    public CardInfo RemoveCard()
    {
        if (Cards.Count == 2)
        {
            var card = Cards[1];
            Cards.RemoveAt(1);
            return card;
        }

        return null;
    }

    /// <summary>
    /// AddedCards collects only cards added here; AddCards and the list constructor reset it.
    /// </summary>
    public void AddCard(CardInfo card)
    {
        Cards.Add(card);
        AddedCards.Add(card);
        SetSplittable();
    }

    public void AddCards(List<CardInfo> cards)
    {
        Cards = cards;
        AddedCards = new List<CardInfo>();
        SetSplittable();
    }

    /// <summary>
    /// Expects [low] or [low, high]; with one value HighValue equals LowValue. Example: [7, 17]
    /// sets 7 and 17.
    /// </summary>
    public void SetHandValue(List<int> values)
    {
        LowValue = values[0];
        if (values.Count > 1)
        {
            HighValue = values[1];
        }
        else
        {
            HighValue = LowValue;
        }
    }

    private void SetSplittable()
    {
        // True only for exactly two cards of equal counted value, with Jack to King counted as 10,
        // so King and Ten are splittable.
        if (Cards.Count > 1 && Cards.Count <= 2)
        {
            int cardValue1 = Cards[0].Value > 10 ? 10 : Cards[0].Value;
            int cardValue2 = Cards[1].Value > 10 ? 10 : Cards[1].Value;
            Splittable = cardValue1 == cardValue2;
        }
        else
        {
            Splittable = false;
        }
    }
}
