/*
 * Holds the serializable state of one poker table and rebuilds its side pots. AddToPot discards
 * the pot list and recreates it from each player's TotalBet. It makes one capped pot per distinct
 * all-in amount in ascending order, plus an uncapped pot when any player is not all-in. It then
 * pours each bet into the pots from the lowest cap upward. CreateNewPot and SplitPot instead edit
 * the list in place.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class PokerGameData
{
    public int gameId;
    public int tableSize;
    public int playerAmount;
    public int RoundNumber;
    public long buyinChips;
    public int buyinTickets;

    public int DealerIndex;
    public int BigBlindIndex;
    public int SmallBlindIndex;

    public long bigBlindAmount;
    public long smallBlindAmount;

    public int increaseBlindsInterval;
    public long increaseSmallBlindAmount;
    public int playersRaisedInRound;
    public bool blindsIncreased;

    public PokerState pokerState;
    public int decisionTimer;
    public long MinimalBet;
    public long CurrentHighestTotalBet;
    public long CurrentRoundHighestBet;
    public PokerPlayerInfo CurrentPlayersTurn;
    public PokerCardData CardData;
    public List<PokerPotInfo> CurrentChipsPerPot = new List<PokerPotInfo>();
    public List<PokerPlayerInfo> Players = new List<PokerPlayerInfo>();
    public List<PokerPlayerInfo> TotalPlayers = new List<PokerPlayerInfo>();
    public List<PokerPlayerInfo> OtherTablePlayers = new List<PokerPlayerInfo>(); 

    public List<CardInfo> TableCards = new List<CardInfo>();
    public RoundState RoundState;
    public PokerType pokerType;
    public List<PokerPlayerInfo> AddedPlayers = new List<PokerPlayerInfo>(); // players that got added this last round

    /// <summary>
    /// Sums PotAmount over all pots; with no pots it returns 0.
    /// </summary>
    public long CurrentTotalChipsInPot
    {
        get
        {
            long returnAmount = 0;
            for (int i = 0; i < CurrentChipsPerPot.Count; i++)
            {
                returnAmount += CurrentChipsPerPot[i].PotAmount;
            }
            return returnAmount;
        }
    }
    public int PlayersFoldedBettingRound;
    /// <summary>
    /// Leaves exactly one fresh pot.
    /// </summary>
    public void CreateNewPot()
    {
        CurrentChipsPerPot.Clear();
        var newPot = new PokerPotInfo();
        CurrentChipsPerPot.Add(newPot);
    }

    /// <summary>
    /// Caps the newest pot at the given player's TotalBet and opens a new pot after it. The list
    /// must not be empty, or indexing Count - 1 throws.
    /// </summary>
    public void SplitPot(PokerPlayerInfo _playerToSplitAt)
    {
        CurrentChipsPerPot[CurrentChipsPerPot.Count - 1].AmountToMatch = _playerToSplitAt.TotalBet;
        var newPot = new PokerPotInfo();
        CurrentChipsPerPot.Add(newPot);
    }

    public void AddToPot(long _amount, PokerPlayerInfo _playerInfo)
    {
        DebugLog("+++++++++++++++++++++++++ AddToPot +++++++++++++++++++++++++");
        CurrentChipsPerPot.Clear();
        var _createNewUnlimitedPot = false;

        var _allPlayers = new List<PokerPlayerInfo>(Players);
        foreach (var _player in _allPlayers)
        {
            if (_player.AllIn)
            {
                //check if an all in pot for this player already exists if not we create a new one
                bool _potExists = false;
                foreach (var _pot in CurrentChipsPerPot)
                {
                    // All-in players with equal TotalBet share one capped pot.
                    if (_pot.AmountToMatch == _player.TotalBet)
                    {
                        _potExists = true;
                    }
                }
                if (!_potExists)
                {
                    var _newPot = new PokerPotInfo()
                    {
                        AmountToMatch = _player.TotalBet,
                    };
                    CurrentChipsPerPot.Add(_newPot);
                    DebugLog("CREATE ALLIN POT:" + _newPot.AmountToMatch);
                }
            }
            else
            {
                _createNewUnlimitedPot = true;
            }
        }
        DebugLog("+++++++++++++++++++++++++");
        // Sorting before the uncapped pot is added keeps that pot last, so bets fill the capped
        // pots first.
        CurrentChipsPerPot = CurrentChipsPerPot.OrderBy(x => x.AmountToMatch).ToList();



        if (_createNewUnlimitedPot)
        {
            CurrentChipsPerPot.Add(new PokerPotInfo());
            DebugLog("CREATE POT!");
        }

        // Worked case: A goes all-in for 100, and B and C each bet 300. The pots are [cap 100,
        // uncapped]. A puts 100 in the first pot. B and C each put 100 there and their remaining
        // 200 in the second. That gives 300 eligible to A, B and C, and 400 eligible to B and C.
        foreach (var _player in _allPlayers)
        {
            if (_player.TotalBet != 0)
            {
                long _totalPotAmount = 0;
                long _amountToDistribute = _player.TotalBet;
                var _debugIndex = 0;
                DebugLog("------------------- " + _player.SeatIndex + " -------------------");

                foreach (var _pot in CurrentChipsPerPot)
                {
                    if (_amountToDistribute <= 0) break;
                    if (_pot.EligiblePlayers.Contains(_player)) continue;
                    DebugLog("     pot " + _debugIndex + " AmountToMatch:" + _pot.AmountToMatch + ", amountToDistribute:" + _amountToDistribute);

                    // A pot with AmountToMatch 0 counts as uncapped. When the player's bet exceeds
                    // the cap, they pay the cap minus what they already put into lower pots.
                    // Otherwise the rest of their bet goes into this pot, and the zero remainder
                    // ends the walk on the next pass.
                    if (_pot.AmountToMatch != 0 && _player.TotalBet > _pot.AmountToMatch)
                    {
                        var _potSender = _pot.AmountToMatch - _totalPotAmount;
                        _pot.PotAmount += _potSender;
                        // Folded players still contribute chips but are not made eligible to win
                        // the pot.
                        if (!_player.Folded)
                        {
                            _pot.EligiblePlayers.Add(_player);
                        }
                        DebugLog("     ADD TO POT:" + _potSender);
                        _totalPotAmount += _potSender;
                        _amountToDistribute -= _potSender;

                    }
                    else
                    {
                        DebugLog("     else amountToDistribute:" + _amountToDistribute);
                        if (_amountToDistribute > 0)
                        {
                            _pot.PotAmount += _amountToDistribute;
                            _amountToDistribute = 0;
                            if (!_player.Folded)
                            {
                                _pot.EligiblePlayers.Add(_player);
                            }

                        }
                    }
                    _debugIndex += 1;
                }
            }
        }

        // Walking backwards keeps RemoveAt from shifting pots not yet checked. Any pot with no
        // eligible player is dropped, including one that only folded players paid into.
        for (var i = CurrentChipsPerPot.Count - 1; i >= 0; i--)
        {
            if (CurrentChipsPerPot[i].EligiblePlayers.Count == 0)
            {
                CurrentChipsPerPot.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// The body is empty, so every DebugLog call in AddToPot does nothing.
    /// </summary>
    private void DebugLog(string _message)
    {
    }

}
