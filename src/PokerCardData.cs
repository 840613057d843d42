/*
 * Builds and deals playing cards. ShuffleDecks fills Deck with one or more 52-card sets and moves
 * cards below a cutoff into ExcludedCards. The dealing methods then remove each card they hand
 * out, so callers must shuffle before dealing and stop before Deck runs empty. The base class
 * picks cards at random through a cryptographic generator. The test subclass instead deals a fixed
 * nine-card list from the front, in order.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

[Serializable]
public class PokerCardData
{
    public enum CardValue
    {
        None, One, Two, Three, Four, Five, Six, Seven, Eight, Nine, Ten, Jack, Queen, King, Ace
    }
    public enum CardSuit
    {
        Clubs, Diamonds, Hearts, Spades
    }

    public List<CardInfo> Deck = new List<CardInfo>();
    public List<CardInfo> ExcludedCards = new List<CardInfo>();

    public virtual void ShuffleDecks(PokerType pokerType, int _amount = 1)
    {
        Deck.Clear();
        ExcludedCards.Clear();

        List<CardInfo> availableCards = new List<CardInfo>();
        List<CardInfo> excludedCards = new List<CardInfo>();

        // Values run 2 to 14 because the loop skips None and One. A cutoff of 2 therefore excludes
        // nothing, while the Royal cutoff of 10 keeps five values per suit, which is 20 cards per
        // set.
        int _excludedPokerCardsValue = (pokerType == PokerType.ROYAL_POKER) ? 10 : 2;
        for (int _i = 0; _i < _amount; _i++)
            for (int suit = 0; suit < 4; suit++)
                for (int value = 2; value < Enum.GetValues(typeof(CardValue)).Length; value++) // CardValue 'None' not included
                {
                    CardInfo _card = new CardInfo();
                    _card.Suit = suit;
                    _card.Value = value;
                    if (_card.Value >= _excludedPokerCardsValue)
                        availableCards.Add(_card);
                    else
                        excludedCards.Add(_card);
                }

        Deck = availableCards;
        ExcludedCards = excludedCards;
        Deck.Shuffle();
    }


    public virtual List<CardInfo> GetPlayerCards()
    {

        List<CardInfo> _cardList = new List<CardInfo>();
        // Each draw removes its card, so the second pick comes from the cards that remain; Deck
        // needs at least two cards.
        int _indexRandom = NextRandomIndex(Deck.Count);
        _cardList.Add(Deck[_indexRandom]);
        Deck.RemoveAt(_indexRandom);
        _indexRandom = NextRandomIndex(Deck.Count);
        _cardList.Add(Deck[_indexRandom]);
        Deck.RemoveAt(_indexRandom);

        return _cardList;
    }

    public virtual List<CardInfo> GetCards(int _amount)
    {
        List<CardInfo> _cardList = new List<CardInfo>();
        int _indexRandom;
        for (int _i = 0; _i < _amount; _i++)
        {
            _indexRandom = NextRandomIndex(Deck.Count);
            _cardList.Add(Deck[_indexRandom]);
            Deck.RemoveAt(_indexRandom);
        }
        return _cardList;
    }

    /// <summary>
    /// Returns an unbiased index from 0 to _maxExclusive-1 by rejection sampling: a 32-bit random
    /// value at or above the largest multiple of the range is drawn again. For 52, uint.MaxValue %
    /// 52 is 47, so the limit is 4294967248 and each residue occurs exactly 82595524 times.
    /// </summary>
    private static int NextRandomIndex(int _maxExclusive)
    {
        if (_maxExclusive <= 1)
            return 0;

        uint _range = (uint)_maxExclusive;
        uint _limit = uint.MaxValue - (uint.MaxValue % _range);
        byte[] _bytes = new byte[4];
        uint _value;
        using (RandomNumberGenerator _rng = RandomNumberGenerator.Create())
        {
            do
            {
                _rng.GetBytes(_bytes);
                _value = BitConverter.ToUInt32(_bytes, 0);
            } while (_value >= _limit);
        }
        return (int)(_value % _range);
    }


    /// <summary>
    /// Removes the first Deck card that matches both value and suit and returns a fresh copy of its
    /// value and suit. If none matches, it logs an error and returns the new CardInfo without
    /// setting its fields.
    /// </summary>
    public CardInfo GetCard(int _value, int _suit)
    {
        CardInfo _cardInfo = new CardInfo();

        for (int _i = 0; _i < Deck.Count; _i++)
            if (Deck[_i].Value == _value && Deck[_i].Suit == _suit)
            {
                _cardInfo.Value = Deck[_i].Value;
                _cardInfo.Suit = Deck[_i].Suit;
                Deck.RemoveAt(_i);
                return _cardInfo;
            }

        Debug.LogError("Card v" + _value + "s" + _suit + " does not exist or is already dealt.");
        return _cardInfo;
    }


    public List<CardInfo> GetExcludedCards()
    {
        // Returns the live list, not a copy, so changes the caller makes also alter ExcludedCards.
        return ExcludedCards;
    }


    public void LogCards()
    {
        Debug.Log("PokerCardData; Deck:" + Deck + ", Deck.Count:" + Deck.Count);
        for (int _i = 0; _i < Deck.Count; _i++)
        {
            Debug.Log(_i + "; " + Deck[_i].Suit + ":" + Deck[_i].Value);
        }
    }

}


/// <summary>
/// Replaces random dealing with a fixed order: ShuffleDecks loads the nine SetTestCards entries
/// without shuffling, and both overridden dealing methods take cards from the front of Deck.
/// </summary>
public class PokerCardTestData : PokerCardData
{
    public PokerCardTestData() { }
    public PokerCardTestData(List<CardInfo> savedDeck)
    {
        // Deck shares the caller's list, so a later ShuffleDecks clears that same list before
        // replacing Deck with the test cards.
        Deck = savedDeck;
    }

    public override void ShuffleDecks(PokerType pokerType, int _amount = 1)
    {
        Deck.Clear();
        ExcludedCards.Clear();

        List<CardInfo> availableCards = new List<CardInfo>();
        List<CardInfo> excludedCards = new List<CardInfo>();

        SetTestCards(availableCards);

        int _excludedPokerCardsValue = (pokerType == PokerType.ROYAL_POKER) ? 10 : 2;
        for (int _i = 0; _i < _amount; _i++)
            for (int suit = 0; suit < 4; suit++)
                for (int value = 2; value < Enum.GetValues(typeof(CardValue)).Length; value++) // CardValue 'None' not included
                {
                    
                    CardInfo _card = new CardInfo();
                    _card.Suit = suit;
                    _card.Value = value;
                    // This loop keeps only the excluded cards, so ExcludedCards matches the base
                    // class while Deck holds just the test cards.
                    if (_card.Value < _excludedPokerCardsValue)
                        excludedCards.Add(_card);
                }

        Deck = availableCards;
        ExcludedCards = excludedCards;
    }

    public override List<CardInfo> GetPlayerCards()
    {
        // Takes the first two cards in order, so right after ShuffleDecks the first hand is the
        // Ace of Spades and the Jack of Hearts.
        List<CardInfo> _cardList = new List<CardInfo>() { Deck[0] };
        Deck.RemoveAt(0);
        _cardList.Add(Deck[0]);
        Deck.RemoveAt(0);

        return _cardList;
    }

    public override List<CardInfo> GetCards(int _amount)
    {
        List<CardInfo> _cardList = new List<CardInfo>();
        for (int _i = 0; _i < _amount; _i++)
        {
            _cardList.Add(Deck[0]);
            Deck.RemoveAt(0);
        }
        return _cardList;
    }

    private void SetTestCards(List<CardInfo> deckCards)
    {
        // The order of this list is the deal order, because both overridden dealing methods read
        // index 0.
        deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.Ace));
        deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Jack));
        deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Seven));
        deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Four));
        deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Seven));
        deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Queen));
        deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.Five));
        deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Three));
        deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Jack));
    }

}
