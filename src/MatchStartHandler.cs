/*
 * Sets up a poker match from a Spot. The first Execute stores the spot and its MatchInfo and gives
 * every player a stack equal to the chip buy-in. It charges only the user, puts the user first in
 * the seat order and sets the chips prize pool on the MatchInfo. Spin-and-go matches stop at that
 * point and show SpinNGoPrizeMenu, and StartSpinGo later starts poker from the stored fields, so
 * it must follow that Execute. Every other type starts poker at once. The overload with saved data
 * resumes a stored game, except for spin-and-go. GetPokerGameData derives the blinds from the chip
 * buy-in.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// handles how a match should start for all its possible combinations 
/// </summary>
public class MatchStartHandler
{
    private MatchInfo _matchInfo;
    private Spot _spot;


    #region Local members

    /// <summary>
    /// Filled by the first Execute and read again by StartSpinGo.
    /// </summary>
    private List<PokerPlayerInfo> playersForPokerView;

    #endregion

    #region Internal match start

    public void Execute(Spot spot)
    {
        _spot = spot;
        _matchInfo = spot.matchInfo;
        List<PokerPlayerInfo> allPlayersForMatch = PlayerManager.Instance.GetAllPlayersForMatch(spot);
        HandleBuyins(allPlayersForMatch);

        playersForPokerView = GetPlayersForPokerView(allPlayersForMatch);
        SetChipsPrizePool();
        if (_matchInfo.pokerType == PokerType.SPIN_N_GO)
        {
            MenuManager.Instance.Show<SpinNGoPrizeMenu>();
            return;
        }
        
        PokerController.Instance.StartPoker(GetPokerGameData(), playersForPokerView);
    }

    public void Execute(Spot spot, PokerGameData savedData, PokerMemory pokerMemory)
    {
        // Only the MatchInfo is refreshed here. The saved game resumes without buy-ins or seat
        // ordering, and a spin-and-go match returns without starting anything.
        _matchInfo = spot.matchInfo;

        if (_matchInfo.pokerType == PokerType.SPIN_N_GO)
            return;
        PokerController.Instance.StartPoker(savedData, pokerMemory);
    }

    public void StartSpinGo()
    {
        PokerController.Instance.StartPoker(GetPokerGameData(), playersForPokerView);
    }

    private void SetChipsPrizePool()
    {
        if (_matchInfo.pokerType == PokerType.SPIN_N_GO)
            return;
        if (_spot.spotType == SpotType.DailyChallengeSpot)
        {
            // Daily challenges use the fixed chipsReward. Other types pay buy-in times players,
            // e.g. 500 × 6 = 3000.
            _matchInfo.calculatedChipsPrizePool = _matchInfo.chipsReward;
            return;
        }

        _matchInfo.calculatedChipsPrizePool = _matchInfo.buyinChips * _matchInfo.players;
    }
    

    private void HandleBuyins(List<PokerPlayerInfo> allPlayersForMatch)
    {
        for (int i = 0, n = allPlayersForMatch.Count; i < n; i++)
        {
            PokerPlayerInfo playerInfo = allPlayersForMatch[i];
            // Every player, the user included, starts with the chip buy-in as their stack.
            playerInfo.Stack = _matchInfo.buyinChips;

            if (PlayerManager.Instance.UserInfo.PlayerId!=playerInfo.PlayerId)
                continue;
            
            #region Remove user buyins

            // Tickets are deducted unconditionally; a zero ticket buy-in leaves the balance
            // unchanged.
            PlayerManager.Instance.UserTickets -= _matchInfo.buyinTickets;

            if (_matchInfo.buyinTickets > 0)
            {
                // Only Normal, MainSpot and NotoriousSpot report a sink event; other spot types
                // are charged without one.
                switch (_spot.spotType)
                {
                    case SpotType.Normal:
                    case SpotType.MainSpot:
                        GameEvents.Sink(SinkType.BUYIN_TOURNAMENT, ShopProductCurrencyType.TICKET, _matchInfo.buyinTickets);
                        break;
                    case SpotType.NotoriousSpot:
                        GameEvents.Sink(SinkType.BUYIN_WORLD_TOP10, ShopProductCurrencyType.TICKET, _matchInfo.buyinTickets);
                        break;
                }
            }

            // Chips are charged only when no tickets were required and the spot is not a daily
            // challenge.
            if (_spot.spotType!=SpotType.DailyChallengeSpot&&_matchInfo.buyinTickets == 0)
            {
                PlayerManager.Instance.UserChips -= _matchInfo.buyinChips;

                if (_matchInfo.buyinChips > 0)
                {
                    switch (_spot.spotType)
                    {
                        case SpotType.Normal:
                        case SpotType.MainSpot:
                            GameEvents.Sink(SinkType.BUYIN_TOURNAMENT, ShopProductCurrencyType.CHIPS, (int)_matchInfo.buyinChips);
                            break;
                        case SpotType.NotoriousSpot:
                            GameEvents.Sink(SinkType.BUYIN_WORLD_TOP10, ShopProductCurrencyType.CHIPS, (int)_matchInfo.buyinChips);
                            break;
                    }
                }
            }

            #endregion
        }
    }

    /// <summary>
    /// returns the players list ordered for the poker view 
    /// so that user always shows up at the center of the poker view
    /// </summary>
    /// <param name="allPlayersForMatch"></param>
    /// <returns></returns>
    private List<PokerPlayerInfo> GetPlayersForPokerView(List<PokerPlayerInfo> allPlayersForMatch)
    {
        // Mutates the caller's list. The user is moved from it to index 0, then the next players -
        // 1 entries are moved after the user. For example, with 8 candidates and players 6, the
        // result is the user plus 5 others, and 2 remain in the input. GetRange throws if fewer
        // than players - 1 entries remain.
        List<PokerPlayerInfo> playersInMatch = new List<PokerPlayerInfo>();

        // now user will be inserted to index 0
        for (int i = 0; i < allPlayersForMatch.Count; i++)
        {
            if (allPlayersForMatch[i].PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
            {
                playersInMatch.Add(allPlayersForMatch[i]);
                allPlayersForMatch.RemoveAt(i);
                break;
            }
        }

        playersInMatch.AddRange(allPlayersForMatch.GetRange(0, _matchInfo.players - 1));
        allPlayersForMatch.RemoveRange(0, _matchInfo.players - 1);

        return playersInMatch;
    }

    private PokerGameData GetPokerGameData()
    {
        PokerGameData returnData = new PokerGameData();

        #region Match Data

        returnData.gameId = 1;
        returnData.playerAmount = _matchInfo.players;
        returnData.tableSize = (int)_matchInfo.tableSize;
        returnData.buyinChips = _matchInfo.buyinChips;
        returnData.buyinTickets = _matchInfo.buyinTickets;

        #endregion

        // Push-or-fold takes a tenth of the buy-in as the base for the small blind, other types a
        // fortieth.
        returnData.smallBlindAmount = _matchInfo.pokerType==PokerType.PUSH_OR_FOLD ? GetSmallBlindAmount(_matchInfo.buyinChips, 10) : GetSmallBlindAmount(_matchInfo.buyinChips, 40);
        // The big blind is always twice the rounded small blind.
        returnData.bigBlindAmount = returnData.smallBlindAmount * 2;

        returnData.increaseBlindsInterval = 5;
        // Each blind increase adds the starting small blind again.
        returnData.increaseSmallBlindAmount = returnData.smallBlindAmount;
        returnData.decisionTimer = 3;

        returnData.pokerType = _matchInfo.pokerType;

        // Only logs; the returned data is not changed by the check.
        CheckIfMatchInfoIsValid(_matchInfo);
        
        return returnData;
    }

    private long GetSmallBlindAmount(long buyin, float smallBlindBuyinDivision)
    {
        // Buy-in 2000 with division 40 gives 50, which has 2 digits.
        long result = (long)(buyin / smallBlindBuyinDivision);

        int numberOfdigits = result.ToString().Length;

        // Up to three digits the value is rounded down to a multiple of 10, with a minimum of 10.
        // For example, 50 gives 50, 25 gives 20 and 2 gives 10.
        if (numberOfdigits <= 3)
        {
            long returnValue = (long)((long)(result / 10f));
            if (returnValue == 0)
                returnValue = 1;
            return (long)(returnValue * 10);
        }

        // The factor grows linearly, not as a power of ten: 10 × (digits - 2), so 4 digits give 20
        // and 5 digits give 30.
        double multiplierDividor = 10 * (numberOfdigits - 2);

        long smallBinlLong = (long)(((long)(result / multiplierDividor)) / 10f);
        if (smallBinlLong == 0)
            smallBinlLong = 1;

        // Example: buy-in 100000 / 40 = 2500 (4 digits), factor 20; 2500 / 20 = 125, / 10 = 12, so
        // 10 × 12 × 20 = 2400.
        return (long)(10f * smallBinlLong * multiplierDividor);
    }

    private void CheckIfMatchInfoIsValid(MatchInfo matchInfo)
    {
        switch (matchInfo.pokerType)
        {
            case PokerType.ROYAL_POKER:
                // Logs only when both the player count and the table size exceed the limit;
                // nothing is thrown or corrected.
                if (matchInfo.players > 6 && (int)matchInfo.tableSize > 6)
                    Debug.LogErrorFormat("ERROR: GetPokerGameData; MatchId= {0}, PokerType={1}, Table size is {2}, BUT only maximum 6 seats per table are allowed!", _matchInfo.spotId, _matchInfo.pokerType, _matchInfo.tableSize);
                break;
            case PokerType.SPIN_N_GO:
                if (matchInfo.players > 3 && (int)matchInfo.tableSize > 3)
                    Debug.LogErrorFormat("ERROR: GetPokerGameData; MatchId= {0}, PokerType={1}, Table size is {2}, BUT only maximum 3 seats per table are allowed!", _matchInfo.spotId, _matchInfo.pokerType, _matchInfo.tableSize);
                break;
        }
    }

    #endregion
}
