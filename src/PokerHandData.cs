/*
 * Ranks players' hands and picks the winners. GetHandValue merges the table and player cards and
 * takes the hands that ChanceCalculator reports. It splits each hand's cards into deciding cards
 * and side cards, using the CardsNeededForResult table built in the constructor. GetWinners scores
 * every player and keeps those with the highest hand value. It then drops players position by
 * position, first on deciding cards and then on side cards, and whoever is left ties.
 */
using System.Collections.Generic;
using System.Linq;
using IxdeTo.PokerEngine.Core;
using UnityEngine;

public class PokerHandData
{
    /// <summary>
    /// Maps a hand value to how many leading found cards decide it; the indexer throws
    /// KeyNotFoundException for any value outside 0 to 9.
    /// </summary>
    private Dictionary<int, int> CardsNeededForResult;


    public PokerHandInfo GetHandValue(List<CardInfo> _tableCards, List<CardInfo> _playerCards)
    {
        PokerHandInfo _phi = new PokerHandInfo();

        List<CardInfo> _cardListPlusTable = new List<CardInfo>(_tableCards);
        _cardListPlusTable.AddRange(_playerCards);

        List<HandFunctionRO> _hfrs = ChanceCalculator.Instance.getBestHand(_cardListPlusTable, _playerCards, 0, 0, "");

        foreach (HandFunctionRO _hfr in _hfrs)
        {
            // If several results carry a foundHand, HandValue ends as the last one's, and the
            // cards from each are appended to the same lists.
            if (_hfr != null && _hfr.foundHand != null)
            {
                _phi.HandValue = _hfr.foundHand[0];

                int _cardsNeededCount = CardsNeededForResult[_phi.HandValue];
                // For example, a HandValue of 2 needs 4 cards, so with five found cards the first
                // four go to CardsForResult and the fifth to SideCards.
                for (int _i = 0; _i < _hfr.foundHandCards.Count; _i++)
                {
                    if (_i < _cardsNeededCount)
                        _phi.CardsForResult.Add(_hfr.foundHandCards[_i]);
                    else
                        _phi.SideCards.Add(_hfr.foundHandCards[_i]);
                }
            }
        }

        return _phi;
    }

    /// <summary>
    /// Needs at least one player, because _bestHandList[0] is read. It sets each player's
    /// LastHandResult as a side effect and returns every hand still tied after all comparisons.
    /// </summary>
    public List<PokerHandInfo> GetWinners(List<PokerPlayerInfo> _players, List<CardInfo> _tableCards, List<PokerPotInfo> _pots)
    {
        List<PokerHandInfo> _bestHandList = new List<PokerHandInfo>();

        for (int _i = 0; _i < _players.Count; _i++)
        {
            PokerHandInfo _phi = GetHandValue(_tableCards, _players[_i].HandCards);
            _phi.PlayerInfo = _players[_i];
            _phi.PlayerInfo.LastHandResult = _phi;
            _bestHandList.Add(_phi);
        }

        _bestHandList = _bestHandList.OrderByDescending(x => x.HandValue).ToList();

        // First sorting level by comparison between a kind of result for every player combinations
        List<PokerHandInfo> _winningHandList = new List<PokerHandInfo>();
        int _maxHandValue = _bestHandList[0].HandValue;
        foreach (PokerHandInfo _phi in _bestHandList)
        {
            if (_phi.HandValue == _maxHandValue)    // Hands with same value
                _winningHandList.Add(_phi);
        }

        // _removeList is never cleared, so earlier losers are removed again on later passes;
        // List.Remove then just returns false.
        List<PokerHandInfo> _removeList = new List<PokerHandInfo>();
        // Second and third sorting level by comparison between main cards on hand of each player combination and side cards with same result on hand
        for (int _Indx = 0; _Indx < CardsNeededForResult[_maxHandValue]; _Indx++)
        {
            _winningHandList = _winningHandList.OrderByDescending(x => x.CardsForResult[_Indx].Value).ToList();
            int _maxCardValue = _winningHandList[0].CardsForResult[_Indx].Value;

            foreach (PokerHandInfo _phi in _winningHandList)
            {
                if (_phi.CardsForResult[_Indx].Value < _maxCardValue)
                    _removeList.Add(_phi);
            }

            foreach (PokerHandInfo _phi in _removeList)
            {
                _winningHandList.Remove(_phi);
            }
        }

        if (_winningHandList.Count > 1)
            for (int _Indx2 = 0; _Indx2 < _winningHandList[0].SideCards.Count; _Indx2++)
            {
                _winningHandList = _winningHandList.OrderByDescending(x => x.SideCards[_Indx2].Value).ToList();
                int _maxCardValue2 = _winningHandList[0].SideCards[_Indx2].Value;

                foreach (PokerHandInfo _phi in _winningHandList)
                {
                    if (_phi.SideCards[_Indx2].Value < _maxCardValue2)
                        _removeList.Add(_phi);
                }

                foreach (PokerHandInfo _phi in _removeList)
                {
                    _winningHandList.Remove(_phi);
                }
            }
        
        return _winningHandList;
    }

    void LogValues(PokerHandInfo _phi)
    {
        string fCards = "";
        foreach (var _card in _phi.CardsForResult)
        {
            fCards += "Value: " + _card.Value + ", Suit: " + _card.Suit + " | ";
        }

        fCards += " ------------- ( ";

        foreach (var _card in _phi.SideCards)
        {
            fCards += "Value: " + _card.Value + ", Suit: " + _card.Suit + " | ";
        }

        fCards += " )";
    }


    public PokerHandData()
    {
        // Keys 0 to 9 are the hand values; each gives the number of leading cards compared before
        // side cards.
        CardsNeededForResult = new Dictionary<int, int>
    {
        { 0, 1 },
        { 1, 2 },
        { 2, 4 },
        { 3, 3 },
        { 4, 5 },
        { 5, 5 },
        { 6, 5 },
        { 7, 4 },
        { 8, 5 },
        { 9, 5 },
    };
    }
}
