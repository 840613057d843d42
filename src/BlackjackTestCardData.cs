/*
 * Supplies blackjack cards from a deck that starts with a fixed, scripted run of cards and then
 * holds full decks in suit and value order, with no shuffling. ShuffleDecks rebuilds the inherited
 * Deck list. GetPlayerCards, GetCards and GetCard each take cards from index 0 and remove them, so
 * cards are dealt in exactly the list order.
 */
using System.Collections.Generic;
using UnityEngine;
using static BlackjackCardData;

[System.Serializable]
public class BlackjackTestCardData : BlackjackCardData
{

	public BlackjackTestCardData()
	{
	}

	/// <summary>
	/// Keeps the given list itself as Deck, so later deals remove cards from the caller's list.
	/// </summary>
	public BlackjackTestCardData(List<CardInfo> savedDeck)
	{
		this.Deck = savedDeck;
	}

	public override void ShuffleDecks(int _amount = 1)
	{
		// Empties the old list in place before Deck is pointed at a new list, which also clears
		// any list passed to the saved-deck constructor.
		Deck.Clear();

		List<CardInfo> bufDeck = new List<CardInfo>();
		// The 25 scripted cards go in first so they are the first ones dealt.
		SetTestCards(bufDeck);

		for (int h = 0; h < _amount; h++)
			for (int i = 0; i < 4; i++)
			{
				// Values run from 1 to one less than the number of CardValue members, across suits
				// 0 to 3. With _amount 1 the deck holds 25 cards plus 4 times that many.
				for (int j = 1; j < System.Enum.GetValues(typeof(CardValue)).Length; j++)
				{
					CardInfo cardIngo = new CardInfo();
					cardIngo.Suit = i;
					cardIngo.Value = j;
					bufDeck.Add(cardIngo);
				}
			}

		Deck = bufDeck;
	}

	private void SetTestCards(List<CardInfo> deckCards)
	{
		deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.King));
		deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Ten));
		deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Seven));
		deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Ten));
		deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.King));
		deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.King));
		deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.Ace));
		deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Queen));
		deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Ace));

		deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Two));
		deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Three));

		deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.Two));
		deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Two));
		deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Two));
		deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.Three));
		deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Two));
		deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.Ace));
		deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Two));
		deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Three));
		deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.Four));
		deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Four));
		deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Three));
		deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Ace));
		deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Ace));
		deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Ace));

	}

	public override List<CardInfo> GetPlayerCards()
	{
		List<CardInfo> playerCards = new List<CardInfo>
		{
			Deck[0]
		};
		Deck.RemoveAt(0);
		playerCards.Add(Deck[0]);
		Deck.RemoveAt(0);
		return playerCards;
	}

	/// <summary>
	/// An _amount of zero or less returns an empty list, and asking for more cards than remain
	/// throws from the list indexer.
	/// </summary>
	public override List<CardInfo> GetCards(int _amount)
	{
		List<CardInfo> playerCards = new List<CardInfo>();
		for (int i = 0; i < _amount; i++)
		{
			playerCards.Add(Deck[0]);
			Deck.RemoveAt(0);
		}
		return playerCards;
	}

	public override CardInfo GetCard()
	{
		CardInfo playerCard = new CardInfo();
		playerCard = Deck[0];
		Deck.RemoveAt(0);
		return playerCard;
	}
}
