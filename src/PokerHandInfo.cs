/*
 * Holds one player's hand result: payout amount, hand value and the cards involved.
 */
using System.Collections.Generic;

public class PokerHandInfo {
	public PokerPlayerInfo PlayerInfo;
	public int AmountPlayerGets;
	public int HandValue;

	public List<CardInfo> CardsForResult = new List<CardInfo>();
	public List<CardInfo> SideCards = new List<CardInfo>();
}
