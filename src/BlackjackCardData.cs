/*
 * Builds shuffled decks and deals from the front of Deck, removing each card it hands out. Card
 * values run from 1 (Ace) to 13 (King). The two hand-scoring methods count 11 to 13 as 10 and add
 * 10 for an ace only while the total stays at 21 or less. Deck is a public field, so it goes into
 * the JSON the manager saves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class BlackjackCardData
{
    public enum CardSuit
    {
        Clubs,
        Diamonds,
        Hearts,
        Spades
    }

    public enum CardValue
    {
        None,
        Ace,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine,
        Ten,
        Jack,
        Queen,
        King
    }

    public List<CardInfo> Deck = new List<CardInfo>();
    private List<string> suitNames = new List<string> {"Clubs", "Diamonds", "Hearts", "Spades"};

    private List<string> valueNames = new List<string>
        {"None", "Ace", "2", "3", "4", "5", "6", "7", "8", "9", "10", "Jack", "Queen", "King"};

    /// <summary>
    /// Builds _amount copies of 4 suits times 13 values (the enum's 14 entries minus None), so one
    /// deck gives 52 cards and zero gives an empty deck, then shuffles it in place.
    /// </summary>
    public virtual void ShuffleDecks(int _amount = 1)
    {
        Deck.Clear();
        var tempDeck = new List<CardInfo>();
        for (var d = 0; d < _amount;d++)
        for (var s = 0; s < 4; s++)
        for (var c = 1; c < System.Enum.GetValues(typeof(CardValue)).Length; c++)
        {
            var card = new CardInfo();
            card.Suit = s;
            card.Value = c;
            tempDeck.Add(card);
        }

        Deck = tempDeck;
        Deck.Shuffle();
    }

    /// <summary>
    /// Takes the top two cards; with fewer than two left, the list indexer throws.
    /// </summary>
    public virtual List<CardInfo> GetPlayerCards()
    {
        var hand = new List<CardInfo>();

        int i = 0;
        hand.Add(Deck[i]);
        Deck.RemoveAt(i);
        hand.Add(Deck[i]);
        Deck.RemoveAt(i);

        return hand;
    }

    /// <summary>
    /// Always reads index 0, because each RemoveAt shifts the next card into that slot.
    /// </summary>
    public virtual List<CardInfo> GetCards(int _amount)
    {
        var hand = new List<CardInfo>();

        int i = 0;
        for (int c = 0; c < _amount; c++)
        {
            hand.Add(Deck[i]);
            Deck.RemoveAt(i);
        }

        return hand;
    }

    public virtual CardInfo GetCard()
    {
        var card = new CardInfo();

        int i = 0;

        card = Deck[i];
        Deck.RemoveAt(i);

        return card;
    }

    /// <summary>
    /// Example: Ace and Six give a low total of 7 and a high of 17, logged as "7/17". Ace, King and
    /// Five give 16 alone, because 26 would bust.
    /// </summary>
    public string LogCards(List<CardInfo> handCards)
    {
        int value = 0;
        bool hasAce = false;
        string log = "";
        for (int i = 0; i < handCards.Count; i++)
        {
            int cardValue = handCards[i].cardValue;
            if (cardValue > 10) cardValue = 10;
            if (cardValue == 1) hasAce = true;
            value += cardValue;
            log += valueNames[handCards[i].Value] + " of " + suitNames[handCards[i].Suit] + "\n";
        }

        int highValue = hasAce && (value + 10) < 22 ? (value + 10) : value;
        log += "handValue:" + (value == highValue ? value.ToString() : value + "/" + highValue);
        return log;
    }

    /// <summary>
    /// Returns [low] or [low, low+10], the shape SetHandValue on BlackjackHandInfo reads. Example:
    /// Ace and Nine give [10, 20].
    /// </summary>
    public List<int> GetHandValue(List<CardInfo> handCards)
    {
        int value = 0;
        bool hasAce = false;
        string log = "";
        for (int i = 0; i < handCards.Count; i++)
        {
            int cardValue = handCards[i].cardValue;
            if (cardValue > 10) cardValue = 10;
            if (cardValue == 1) hasAce = true;
            value += cardValue;
            log += valueNames[handCards[i].Value] + " of " + suitNames[handCards[i].Suit] + ", ";
        }

        List<int> results = new List<int> {value};
        if (hasAce && (value + 10) < 22)
            results.Add(value + 10);
        return results;
    }
}
