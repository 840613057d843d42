/*
 * Plays one poker seat. Init turns the seat's type and level into a style config, which is
 * sometimes randomly altered. decide is called whenever the seat must act and returns the action
 * and the chips it puts in. It scores the table into 0-to-10 rankings and refreshes cached hand
 * categories from ChanceCalculator when the street or round number changes. It then weighs call,
 * raise and bluff raise against the config, and fits the amount to the stack, minimal bet and
 * raise steps. Bluff and slow-play flags last one round number. Irritation, changed from outside
 * by addSteamy and reduceSteamy, feeds back as steamy influence. Init must run first, and
 * StartNewRound sets the bet unit.
 */
using IxdeTo.PokerEngine;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace IxdeTo.PokerEngine.Core
{
    public class Bot : MonoBehaviour
    {
        public int pokerLevel;

        public int styleId;

        /// <summary>
        /// negLevel is 10 minus pokerLevel, and negLevelPerc expresses it as a percentage of 10.
        /// getRaiseAmount uses it to grow raises more at higher levels. Example: level 7 gives
        /// negLevel 3 and negLevelPerc 30.
        /// </summary>
        public int negLevel;

        /// <summary>
        /// Holds the round number and street key of the last decide call. Init sets -1 and an empty
        /// key, values that differ from any real street key, so the first decide with a known
        /// street recomputes the categories.
        /// </summary>
        public int lastRoundAsked;

        /// <summary>
        /// chanceCat comes from the win feel alone, and possCat comes from the possibility lookup
        /// after processRanking adjusts it. cat blends the two with per-street weights. All three
        /// stay fixed until the street or round number changes.
        /// </summary>
        public int chanceCat;

        public int cat;

        public int possCat;

        public long negLevelPerc;

        /// <summary>
        /// These feel values come from the first chance entry and are cached with the categories.
        /// The bluff-raise and slow-play rules compare them against fixed percentages.
        /// </summary>
        private double winFeel;

        private double otherChanceFeel;

        private double oppDiff;

        private double oppDiffPerc;

        private string lastStateAsked;

        /// <summary>
        /// The style config chosen in Init. Nearly every threshold, weight, step and limit the
        /// decisions use is read from it.
        /// </summary>
        public PlayerConfig conf;

        private bool allowTrace;

        /// <summary>
        /// Holds the chance entries for the current street. processRanking reads the first entry
        /// for the feel values and the last for the possibility categories. decide empties and
        /// refetches the list when the street or round number changes.
        /// </summary>
        public List<InfoRO> chance_array = new List<InfoRO>();

        public const int CONSIDERED_BIG_IRRITATION_INCREASE = 10;

        /// <summary>
        /// Only setLucky writes this and only isLucky reads it; the decision code never looks at
        /// it.
        /// </summary>
        private bool _lucky;

        /// <summary>
        /// Set by StartNewRound. Wherever a bet unit is needed, the larger of this value and the
        /// big blind is used, so a zero or small value falls back to the big blind.
        /// </summary>
        public long _relevantBet;

        /// <summary>
        /// The raise steps are rebuilt at the start of every decide from the big blind, minimal bet
        /// and stack, and are then used to round raise amounts.
        /// </summary>
        private RaiseValues _raiseValues;

        public PokerPlayerInfo pokerPlayerInfo;

        public PokerGameData pokerGameData;

        /// <summary>
        /// Holds irritation, the size of the last irritation increase, and a nervous value that
        /// each decide lowers by 20, down to 0.
        /// </summary>
        private PlayerBehavior playerBehavior;

        /// <summary>
        /// Holds the bluff label and slow-play flag for the current round number. decide replaces
        /// it with a fresh object when the round number changes.
        /// </summary>
        private PlayerAction playerAction;

        /// <summary>
        /// Its playersRaised count gates the probe, steal and fake bluffs in decideToBluffRaise.
        /// </summary>
        private PokerTurnObject turnObj = new PokerTurnObject();

        /// <summary>
        /// Supplies the per-player memory averages that shift the call limit in decideToCall.
        /// </summary>
        private PokerMemory pokerMemory;

        /// <summary>
        /// Builds fresh behavior, action and raise-step objects, derives the level values and
        /// chooses the style config, then may alter that config. The alteration must come after the
        /// config is chosen, because it edits conf in place.
        /// </summary>
        public void Init(PokerPlayerInfo _initObj, PokerGameData pokerGameData, PokerMemory pokerMemory)
        {
            playerBehavior = new PlayerBehavior();
            playerAction = new PlayerAction();
            _raiseValues = new RaiseValues();
            this.pokerGameData = pokerGameData;
            this.pokerMemory = pokerMemory;
            lastRoundAsked = -1;
            lastStateAsked = "";
            pokerLevel = _initObj.Level;
            negLevel = 10 - pokerLevel;
            negLevelPerc = PokerMath.RoundToLong((double)(negLevel * 100) / (double)10);
            // Each listed PlayerTypes value picks its style class with the same level. Any other
            // value falls back to the tight aggressive style.
            switch (_initObj.PlayerType)
            {
                case PlayerTypes.thight_a:
                    conf = new PlayerTightAggressive(pokerLevel);
                    break;
                case PlayerTypes.thight_p:
                    conf = new PlayerTightPassive(pokerLevel);
                    break;
                case PlayerTypes.loose_a:
                    conf = new PlayerLooseAggressive(pokerLevel);
                    break;
                case PlayerTypes.loose_p:
                    conf = new PlayerLoosePassive(pokerLevel);
                    break;
                default:
                    conf = new PlayerTightAggressive(pokerLevel);
                    break;
            }
            // A single roll between 0 and 100 decides the alteration. Below 20 the config becomes
            // nervous, from 20 up to 40 it becomes steamy, and higher rolls leave it unchanged.
            double alterationRoll = PokerMath.RandomDouble(0.0, 100.0);
            if (alterationRoll < 20.0)
            {
                makeCharacterAlteration("nervous");
            }
            else if (alterationRoll < 40.0)
            {
                makeCharacterAlteration("steamy");
            }
            pokerPlayerInfo = _initObj;
        }

        /// <summary>
        /// Stores the bet that getGeneralInfoObj, addSteamy and reduceSteamy use as their bet unit
        /// whenever it is above the big blind.
        /// </summary>
        public void StartNewRound(long relevantBet)
        {
            _relevantBet = relevantBet;
        }

        /// <summary>
        /// Edits the style config in place. Steamy adds 6 to the irritation step and lowers the
        /// steamy threshold by 10, so each loss adds more irritation and the bot counts as steamy
        /// sooner. Nervous shifts three nervousObj limits by fixed amounts. Any other string
        /// changes nothing.
        /// </summary>
        private void makeCharacterAlteration(string __type)
        {
            if (__type == "steamy")
            {
                conf.steamyObj.step += 6.0;
                conf.steamyObj.steamyLevel -= 10.0;
            }
            else if (__type == "nervous")
            {
                conf.nervousObj.maxUnsureRanking += 15.0;
                conf.nervousObj.maxBaRanking += 20.0;
                conf.nervousObj.maxBA -= 5.0;
            }
        }

        /// <summary>
        /// Maps the round state to the lowercase key used to look up per-street config. Any other
        /// state is logged and gives an empty key. Most ranking and decision methods treat the
        /// empty key as no decision and return 0, 10 or false.
        /// </summary>
        private string GetRoundStateToString(RoundState roundState)
        {
            string stateKind = "";
            switch (roundState)
            {
                case RoundState.Flop:
                    stateKind = "flop";
                    break;
                case RoundState.PreFlop:
                    stateKind = "preflop";
                    break;
                case RoundState.River:
                    stateKind = "river";
                    break;
                case RoundState.Turn:
                    stateKind = "turn";
                    break;
                default:
                    Debug.LogError((object)("ERROR GetRoundStateToString -> roundState = " + roundState));
                    break;
            }
            return stateKind;
        }

        /// <summary>
        /// Asks ChanceCalculator for the chance entries of this seat's hand, given the table cards,
        /// the street key, the player count and the cards the card data excludes.
        /// </summary>
        private List<InfoRO> GetChanceArray()
        {
            return ChanceCalculator.Instance.getInfo(pokerPlayerInfo.SeatIndex, pokerGameData.Players.Count, GetRoundStateToString(pokerGameData.RoundState), pokerPlayerInfo.HandCards, pokerGameData.TableCards, pokerGameData.CardData.GetExcludedCards());
        }

        /// <summary>
        /// Produces one decision, and the order of steps matters. The general info is built first.
        /// The cached categories are refreshed next, because the call and raise scores read cat.
        /// Then call, raise and bluff raise are weighed in turn, and the amount is finally fitted
        /// to the stack. The returned amount is the total put in by this action: the call alone,
        /// the call plus the extra raise, or the whole bluff amount.
        /// </summary>
        public PlayerDecideVO decide(PokerGameData gameData)
        {
            _raiseValues.CreateSteps(gameData.bigBlindAmount, gameData.MinimalBet, pokerPlayerInfo.Stack);
            pokerGameData = gameData;
            bool needsRecalculation = false;
            // Computes what is still owed to match the highest total bet, capped at the stack.
            // Example: highest total 500, own total 200 and stack 250 give 250, which is an all-in
            // call.
            long amountToCall = pokerGameData.CurrentHighestTotalBet - pokerPlayerInfo.TotalBet;
            if (amountToCall > pokerPlayerInfo.Stack)
            {
                amountToCall = pokerPlayerInfo.Stack;
            }
            string stateKind = GetRoundStateToString(pokerGameData.RoundState);
            if (playerBehavior.nervous == 0.0)
            {
                playerBehavior.nervous = 0.0;
            }
            // Nervousness decays by 20 on each decision and never drops below 0.
            playerBehavior.nervous -= 20.0;
            if (playerBehavior.nervous < 0.0)
            {
                playerBehavior.nervous = 0.0;
            }
            GeneralInfoObject generalInfoObj = getGeneralInfoObj(amountToCall, stateKind);
            // The categories are recomputed only when the street key or round number changes.
            // Later decisions on the same street, such as after a re-raise, reuse the cached
            // values.
            if (lastStateAsked != stateKind)
            {
                needsRecalculation = true;
                chance_array = new List<InfoRO>();
            }
            else if (lastRoundAsked != pokerGameData.RoundNumber)
            {
                needsRecalculation = true;
                chance_array = new List<InfoRO>();
            }
            // playerAction resets only on a new round number. A bluff or slow play recorded on one
            // street therefore still blocks bluff raises on later streets of the same round.
            if (lastRoundAsked != pokerGameData.RoundNumber)
            {
                playerAction = new PlayerAction();
            }
            lastStateAsked = stateKind;
            lastRoundAsked = pokerGameData.RoundNumber;
            if (needsRecalculation)
            {
                if (chance_array.Count == 0)
                {
                    chance_array = GetChanceArray();
                }
                // processRanking needs a chance list with at least one entry, since it reads both
                // the first and the last entry.
                ProcessRankObject processRankObject = processRanking(chance_array);
                PlayerFeelObject feelObj = processRankObject.feelObj;
                winFeel = feelObj.winFeelPerc;
                otherChanceFeel = feelObj.otherChanceFeelPerc;
                possCat = processRankObject.possCat;
                oppDiff = feelObj.oppDiff;
                oppDiffPerc = feelObj.oppDiffPerc;
                chanceCat = processWinFeel(feelObj.winFeelPerc, stateKind);
                cat = combineFeelAndPossibility(chanceCat, processRankObject.possCat, stateKind);
            }
            long callAmount = amountToCall;
            if (callAmount > pokerPlayerInfo.Stack)
            {
                callAmount = pokerPlayerInfo.Stack;
            }
            PokerAction action = PokerAction.CHECK;
            long raiseAmount = 0L;
            bool decidedToCall = false;
            // A check needs no decision. When chips are owed, the bot either calls or folds. A
            // call takes the call amount out of toSpend, so decideToRaise refuses to raise when
            // the call used up the whole stack.
            if (amountToCall != 0)
            {
                if (decideToCall(generalInfoObj, stateKind))
                {
                    decidedToCall = true;
                    action = PokerAction.CALL;
                    raiseAmount = callAmount;
                    generalInfoObj.toSpend -= callAmount;
                }
                else
                {
                    action = PokerAction.FOLD;
                }
            }
            // A raise is weighed after a check or a call, never after a fold. Its extra is added
            // on top of the call already in raiseAmount, and an extra of 0 leaves the action
            // unchanged.
            if (action != PokerAction.FOLD && decideToRaise(generalInfoObj, stateKind, false))
            {
                int extraRaise = getRaiseAmount(generalInfoObj, stateKind);
                if (extraRaise > 0)
                {
                    action = PokerAction.RAISE;
                    raiseAmount += extraRaise;
                }
            }
            // Without a value raise, the bot may bluff raise, even after deciding to fold. The
            // bluff amount replaces raiseAmount as the total and counts only if it exceeds the
            // call, so a fold can turn into a raise.
            if (action != PokerAction.RAISE)
            {
                long bluffRaiseAmount = decideToBluffRaise(generalInfoObj, stateKind, generalInfoObj.raiseRankingBase);
                if (bluffRaiseAmount > amountToCall)
                {
                    action = PokerAction.RAISE;
                    raiseAmount = bluffRaiseAmount;
                }
            }
            // Amounts above 95% of the stack become the whole stack. Example: stack 1000 and
            // amount 960 is 96%, so 1000 is put in.
            long stack = pokerPlayerInfo.Stack;
            if ((double)(raiseAmount * 100) / (double)stack > 95.0)
            {
                raiseAmount = stack;
            }
            // aboveCall is the part above the call. If it is below the minimal bet, it is topped up
            // when the extra is at most 10% of the amount or under 30% of the minimal bet.
            // Otherwise the raise is dropped. Example: call 100, amount 250, minimal bet 200 gives
            // an extra of 50. That is 20% of 250 and 25% of 200, so the amount becomes 300.
            if (action == PokerAction.RAISE && raiseAmount < stack)
            {
                long minimalBet = pokerGameData.MinimalBet;
                long amountBeforeTopUp = raiseAmount;
                long aboveCall = amountBeforeTopUp - amountToCall;
                if (aboveCall < minimalBet)
                {
                    long shortfall = minimalBet - aboveCall;
                    // The top-up cannot exceed the chips left after the current amount.
                    long stackLeft = stack - raiseAmount;
                    long topUp = ((stackLeft < shortfall) ? stackLeft : shortfall);
                    double topUpPercOfAmount = (double)(topUp * 100) / (double)amountBeforeTopUp;
                    double topUpPercOfMinimalBet = (double)(topUp * 100) / (double)minimalBet;
                    if (topUpPercOfAmount <= 10.0 || topUpPercOfMinimalBet < 30.0)
                    {
                        raiseAmount += topUp;
                    }
                    else
                    {
                        raiseAmount = amountToCall;
                        // When the top-up is refused, the action becomes CHECK if nothing is owed,
                        // CALL if the bot had decided to call, and FOLD otherwise.
                        action = ((amountToCall == 0) ? PokerAction.CHECK : (decidedToCall ? PokerAction.CALL : PokerAction.FOLD));
                    }
                }
            }
            // When no other active player can cover more than this bet, the raise becomes the full
            // stack. Rounding to the raise steps happens afterwards, so it also applies to that
            // full-stack amount.
            if (action == PokerAction.RAISE)
            {
                if (CheckIfRaiseCanBeAllin(pokerPlayerInfo.SeatIndex, raiseAmount))
                {
                    raiseAmount = pokerPlayerInfo.Stack;
                }
                raiseAmount = _raiseValues.GetRoundedRaiseValue(raiseAmount);
            }
            // A call that would leave less than one big blind behind becomes an all-in raise.
            // Example: stack 1000, call 950 and big blind 100 leave 50, so the bot puts in 1000.
            if (action == PokerAction.CALL && pokerPlayerInfo.Stack - raiseAmount < gameData.bigBlindAmount)
            {
                action = PokerAction.RAISE;
                raiseAmount = pokerPlayerInfo.Stack;
            }
            // A fold never carries chips, whatever the earlier steps put in raiseAmount.
            if (action == PokerAction.FOLD)
            {
                raiseAmount = 0L;
            }
            return new PlayerDecideVO(action, raiseAmount, pokerPlayerInfo.PlayerId);
        }

        /// <summary>
        /// Rolls a random value up to 10, rounds it, and shows the cards when the result is 3 or
        /// less.
        /// </summary>
        public bool decideShowOrHideCard()
        {
            return PokerMath.Round(PokerMath.RandomDouble(10.0)) <= 3.0;
        }

        /// <summary>
        /// Collects the counts, bets and rankings that the call, raise and bluff rules read. Most
        /// rankings are 10 minus a lookup index or a scaled share, so they fall as the measured
        /// amount grows.
        /// </summary>
        private GeneralInfoObject getGeneralInfoObj(long __chipsNeededToCall, string __stateKind)
        {
            RaisedInfo raisedInfo = getAmountRaisedInfo();
            // The bet unit is the larger of the round's relevant bet and the big blind. Call size
            // and chips invested are measured in these units. Example: 300 to call with a unit of
            // 100 gives blindAmountToCall 3.
            long betUnit = ((_relevantBet < pokerGameData.bigBlindAmount) ? pokerGameData.bigBlindAmount : _relevantBet);
            GeneralInfoObject infoObj = new GeneralInfoObject
            {
                bigBlindBet = betUnit,
                toCall = __chipsNeededToCall,
                toSpend = pokerPlayerInfo.Stack,
                blindAmountToCall = PokerMath.RoundToLong((double)__chipsNeededToCall / (double)betUnit),
                playersRaisedInTurn = GetPlayerRaisedInRound(),
                playersTotal = pokerGameData.Players.Count,
                playersStillPlaying = GetPlayerPlayingAmount(),
                playersAmount_aHead = getAmountPlayersAhead(GetPlayerIndex(pokerPlayerInfo)),
                ownTurnBet = pokerPlayerInfo.RoundBet,
                ownTotalRoundBet = pokerPlayerInfo.TotalBet,
                inAfterCall = pokerPlayerInfo.TotalBet + __chipsNeededToCall,
                ownTotalValueOnTable = (long)pokerPlayerInfo.TotalBet + __chipsNeededToCall,
                totalTableBet = pokerGameData.CurrentTotalChipsInPot,
                profitOnTable = pokerGameData.CurrentTotalChipsInPot - pokerPlayerInfo.TotalBet
            };
            // Caps the number of players still to act at the player total before deriving how many
            // acted before this seat.
            if (infoObj.playersAmount_aHead > infoObj.playersTotal)
            {
                infoObj.playersAmount_aHead = infoObj.playersTotal;
            }
            // Counts the players still in, minus this seat and minus those still to act. Example:
            // 5 still playing with 2 still to act gives 2.
            infoObj.playersAmountBeforeMe = infoObj.playersStillPlaying - 1 - infoObj.playersAmount_aHead;
            // Gives the pot plus the call as a percentage of this seat's own total after calling,
            // in integer arithmetic. Example: pot 600, call 100 and own total 200 before the call
            // give 700 * 100 / 300 = 233.
            infoObj.investPerc = (infoObj.totalTableBet + __chipsNeededToCall) * 100 / infoObj.ownTotalValueOnTable;
            // percToCall is the call as a percentage of what this seat already has in. It is 0
            // when nothing is owed or nothing is in yet. Example: 300 to call after 200 in gives
            // 150. With less than one bet unit behind, it is capped at 50.
            if (__chipsNeededToCall == 0 || infoObj.ownTotalRoundBet == 0)
            {
                infoObj.percToCall = 0f;
            }
            else
            {
                infoObj.percToCall = Mathf.Round((float)((long)infoObj.toCall * 100 / infoObj.ownTotalRoundBet));
                if (infoObj.toSpend < infoObj.bigBlindBet && infoObj.percToCall > 50f)
                {
                    infoObj.percToCall = 50f;
                }
            }
            infoObj.raisedThisTurn = raisedInfo.timesRaisedInTurn;
            infoObj.ranking_baToCall = rankBaToCall(infoObj.blindAmountToCall, __stateKind);
            infoObj.ranking_position = rankPosition(infoObj.playersAmount_aHead, infoObj.playersStillPlaying - 1);
            infoObj.ranking_stillPlaying = rankStillPlaying(infoObj.playersStillPlaying - 1, infoObj.playersTotal - 1);
            infoObj.ranking_alreadyEnoughIn = rankAlreadyEnoughIn(PokerMath.Round(infoObj.inAfterCall / infoObj.bigBlindBet), __stateKind);
            infoObj.ranking_alreadyRaised = rankAlreadyRaised(infoObj.playersRaisedInTurn, infoObj.playersStillPlaying, __stateKind, infoObj.blindAmountToCall);
            infoObj.ranking_state = rankState(__stateKind);
            infoObj.ranking_history_raise = rankHistoryRaise(infoObj.playersStillPlaying - 1, __stateKind);
            // Irritation maps to a steamy influence: 0 below the steamy threshold, 80 from the
            // steamy threshold, and 100 from the tilt threshold. The call, raise and fake-bluff
            // rules scale their shifts by this influence.
            double irritation = playerBehavior.irritation;
            infoObj.steamyInflPerc = 0f;
            if (irritation >= conf.steamyObj.steamyLevel)
            {
                infoObj.steamyInflPerc = 80f;
                if (irritation >= conf.steamyObj.tiltLevel)
                {
                    infoObj.steamyInflPerc = 100f;
                }
            }
            return infoObj;
        }

        /// <summary>
        /// Returns true when every non-folded player whose PlayerId differs from ownPlayerId has a
        /// round bet plus stack no greater than this seat's total after the bet. Example: own total
        /// 800 against opponents with 500 plus 200 and 300 plus 400 gives true.
        /// </summary>
        private bool CheckIfRaiseCanBeAllin(int ownPlayerId, long __betToAdd)
        {
            long ownTotalAfterBet = ((long)pokerPlayerInfo.TotalBet + __betToAdd);
            long otherRoundBet = 0L;
            long otherStack = 0L;
            for (int i = 0; i < pokerGameData.Players.Count; i++)
            {
                PokerPlayerInfo pokerPlayerInfo = pokerGameData.Players[i];
                if (pokerPlayerInfo.PlayerId != ownPlayerId && pokerPlayerInfo.LastAction != PokerAction.FOLD)
                {
                    otherRoundBet = pokerPlayerInfo.RoundBet;
                    otherStack = pokerPlayerInfo.Stack;
                    if (otherRoundBet + otherStack > ownTotalAfterBet)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Counts players still to act. It walks forward from the seat after playerIndex, wrapping
        /// to index 0, and counts each seat rated ask. The loop ends on reaching playerIndex, on a
        /// second wrap, or after 20 steps.
        /// </summary>
        private int getAmountPlayersAhead(int playerIndex)
        {
            int playersAhead = 0;
            int steps = 0;
            bool wrapped = false;
            for (int i = playerIndex + 1; i != playerIndex; i++)
            {
                steps++;
                if (i >= pokerGameData.Players.Count)
                {
                    if (wrapped)
                    {
                        break;
                    }
                    i = 0;
                    wrapped = true;
                }
                PokerPlayerInfo player = pokerGameData.Players[i];
                if (checkIfPlayerShouldBeAsked(player) == "ask")
                {
                    playersAhead++;
                }
                if (steps > 20)
                {
                    break;
                }
            }
            return playersAhead;
        }

        /// <summary>
        /// Rates a player's status for this street, and only ask means the player still has to act.
        /// Folded players are skip. With one player left the result is winner, and with every
        /// remaining player all in it is allInEnd. When at most one player with chips remains, that
        /// player is asked only while behind the highest round bet with chips left. Otherwise a
        /// player is asked if they have not acted yet or are behind the highest round bet.
        /// </summary>
        private string checkIfPlayerShouldBeAsked(PokerPlayerInfo player)
        {
            if (player.LastAction != PokerAction.FOLD)
            {
                if (GetPlayerPlayingAmount() == 1)
                {
                    return "winner";
                }
                if (GetPlayersAllinAmount() == GetPlayerPlayingAmount())
                {
                    return "allInEnd";
                }
                if (player.LastAction == PokerAction.ALLIN)
                {
                    return "allIn";
                }
                if (GetPlayerPlayingAmount() - GetPlayersAllinAmount() <= 1)
                {
                    if (player.RoundBet >= pokerGameData.CurrentRoundHighestBet)
                    {
                        return "allInEnd";
                    }
                    if (player.Stack <= 0)
                    {
                        return "allInEnd";
                    }
                    return "ask";
                }
                if (player.Stack <= 0)
                {
                    return "skip";
                }
                if (player.LastAction == PokerAction.NONE)
                {
                    return "ask";
                }
                if (player.RoundBet < pokerGameData.CurrentRoundHighestBet)
                {
                    return "ask";
                }
                return "nextState";
            }
            return "skip";
        }

        /// <summary>
        /// Sums the raise counts of every other player, both this street and in total. Unlike
        /// GetPlayerRaisedInRound, this seat's own raises are left out.
        /// </summary>
        private RaisedInfo getAmountRaisedInfo()
        {
            RaisedInfo raisedInfo = new RaisedInfo();
            for (int i = 0; i < pokerGameData.Players.Count; i++)
            {
                PokerPlayerInfo pokerPlayerInfo = pokerGameData.Players[i];
                if (this.pokerPlayerInfo.PlayerId != pokerPlayerInfo.PlayerId)
                {
                    raisedInfo.timesRaisedInTurn += pokerPlayerInfo.RoundTimesRaised;
                    raisedInfo.timesRaised += pokerPlayerInfo.TotalTimesRaised;
                }
            }
            return raisedInfo;
        }

        /// <summary>
        /// Counts players who have not folded, this seat included.
        /// </summary>
        private int GetPlayerPlayingAmount()
        {
            int playingCount = 0;
            for (int i = 0; i < pokerGameData.Players.Count; i++)
            {
                if (pokerGameData.Players[i].LastAction != PokerAction.FOLD)
                {
                    playingCount++;
                }
            }
            return playingCount;
        }

        /// <summary>
        /// Counts players whose last action is all in.
        /// </summary>
        private int GetPlayersAllinAmount()
        {
            int allInCount = 0;
            for (int i = 0; i < pokerGameData.Players.Count; i++)
            {
                if (pokerGameData.Players[i].LastAction == PokerAction.ALLIN)
                {
                    allInCount++;
                }
            }
            return allInCount;
        }

        /// <summary>
        /// Returns the position of this info object in the player list, or -1 when it is not there.
        /// </summary>
        private int GetPlayerIndex(PokerPlayerInfo pokerPlayerInfo)
        {
            return pokerGameData.Players.LastIndexOf(pokerPlayerInfo);
        }

        /// <summary>
        /// Adds up the raises of all players this street, including this seat's own.
        /// </summary>
        private int GetPlayerRaisedInRound()
        {
            int raisesInRound = 0;
            for (int i = 0; i < pokerGameData.Players.Count; i++)
            {
                PokerPlayerInfo pokerPlayerInfo = pokerGameData.Players[i];
                raisesInRound += pokerPlayerInfo.RoundTimesRaised;
            }
            return raisesInRound;
        }

        /// <summary>
        /// Returns the index of the last threshold below the value, stopping at the first threshold
        /// the value does not exceed. Example with ascending thresholds 0, 2, 4, 6: value 3 gives
        /// 1, value 7 gives 3 and value -1 gives 0. A value above only the first threshold also
        /// gives 0, as does a null or empty array.
        /// </summary>
        private int lookupRankingInArray(double __value, double[] __lookup_array)
        {
            if (__lookup_array == null || __lookup_array.Length == 0)
            {
                return 0;
            }
            int length = __lookup_array.Length;
            int result = 0;
            for (int i = 0; i < length; i++)
            {
                if (__value <= __lookup_array[i])
                {
                    break;
                }
                result = i;
            }
            return result;
        }

        /// <summary>
        /// Returns 10 minus the lookup index of the call size in bet units against the street's
        /// thresholds, so larger calls rank lower. Example: thresholds 0, 2, 4, 6 and a 3-unit call
        /// give 9.
        /// </summary>
        private double rankBaToCall(long __blindAmountToCall, string __stateKind)
        {
            if (__stateKind == "" || __stateKind == "winner" || conf == null)
            {
                return 0.0;
            }
            return 10.0 - (double)lookupRankingInArray(__blindAmountToCall, conf.GetRank_State(__stateKind).ranking_baToCall_array);
        }

        /// <summary>
        /// Returns 10 minus the share of opponents still to act, scaled to 10. Example: 2 of 4
        /// opponents still to act gives 5.
        /// </summary>
        private double rankPosition(int __playersHead, int __playersTotal)
        {
            double aheadScaled = (double)(__playersHead * 10) / (double)__playersTotal;
            return 10.0 - aheadScaled;
        }

        /// <summary>
        /// Returns 10 minus the share of possible opponents still in, scaled to 10. Example: 2 of 5
        /// gives 6.
        /// </summary>
        private double rankStillPlaying(int __stillPlaying, int __playersTotal)
        {
            double stillPlayingScaled = (double)(__stillPlaying * 10) / (double)__playersTotal;
            return 10.0 - stillPlayingScaled;
        }

        /// <summary>
        /// Reads the fixed rating for the street key from the style config.
        /// </summary>
        private double rankState(string __state)
        {
            return conf.ranking_state_obj[__state];
        }

        /// <summary>
        /// Averages two rankings, each 10 minus its lookup index: raises this street per opponent
        /// still in, and total raises per opponent. Example: 3 raises this street among 2 opponents
        /// is 1.5 per opponent before the lookup.
        /// </summary>
        private double rankHistoryRaise(int __stillPlaying, string __state)
        {
            if (__state == "" || __state == "winner")
            {
                return 0.0;
            }
            if (conf.GetRank_State(__state) == null)
            {
                return 0.0;
            }
            RaisedInfo raisedInfo = getAmountRaisedInfo();
            if (raisedInfo == null)
            {
                return 0.0;
            }
            double raisesInTurnPerPlayer = ((raisedInfo.timesRaisedInTurn != 0) ? ((double)raisedInfo.timesRaisedInTurn / (double)__stillPlaying) : 0.0);
            double raisesTotalPerPlayer = ((raisedInfo.timesRaised != 0) ? ((double)raisedInfo.timesRaised / (double)__stillPlaying) : 0.0);
            int raiseTurnRanking = 10 - lookupRankingInArray(raisesInTurnPerPlayer, conf.GetRank_State(__state).hist_raiseTurn_array);
            int raiseRoundRanking = 10 - lookupRankingInArray(raisesTotalPerPlayer, conf.GetRank_State(__state).hist_raiseRound_array);
            return (double)(raiseTurnRanking + raiseRoundRanking) / 2.0;
        }

        /// <summary>
        /// Returns 10 minus the lookup index of this seat's total after the call in bet units, so
        /// the more it would have in, the lower the ranking. Without a usable street key the
        /// ranking is 10.
        /// </summary>
        private double rankAlreadyEnoughIn(double __baInAfterCall, string __stateKind)
        {
            if (__stateKind == "" || __stateKind == "winner" || conf.GetRank_State(__stateKind) == null)
            {
                return 10.0;
            }
            return 10.0 - (double)lookupRankingInArray(__baInAfterCall, conf.GetRank_State(__stateKind).alreadyEnoughIn_array);
        }

        /// <summary>
        /// Turns raises this street into a penalty. Raises as a percentage of players left, capped
        /// at 100, are divided by 10 and rounded to index the street's rating array. The rating is
        /// then scaled by the call size and reaches full weight at 7 units. Example: 2 raises among
        /// 4 players give 50% and index 5, and a 3-unit call keeps about 42.9% of that rating. No
        /// raise, or a call of 1 unit or less, gives 0.
        /// </summary>
        private double rankAlreadyRaised(int __amountRaisedThisTurn, int __playersLeft, string __stateKind, long __blindAmountToCall)
        {
            if (__amountRaisedThisTurn == 0 || __stateKind == "" || __stateKind == "winner")
            {
                return 0.0;
            }
            double raisedPerc = PokerMath.Round((double)(__amountRaisedThisTurn * 100) / (double)__playersLeft);
            if (raisedPerc > 100.0)
            {
                raisedPerc = 100.0;
            }
            long raisedIndex = PokerMath.RoundToLong(raisedPerc / 10.0);
            double result = conf.GetNegRatingAlreadyRaised_State(__stateKind)[raisedIndex];
            if (__blindAmountToCall <= 1)
            {
                return 0.0;
            }
            double callWeightPerc = __blindAmountToCall * 100 / 7.0;
            if (callWeightPerc > 100.0)
            {
                callWeightPerc = 100.0;
            }
            result = callWeightPerc * result / 100.0;
            return result;
        }

        /// <summary>
        /// Derives the feel values from the first chance entry and both possibility categories from
        /// the last. The own category moves with the gap to the opponents' category: 2 down when
        /// more than 3 behind, 1 down when 2 or 3 behind, and 1 up when more than 3 ahead. Example:
        /// own 5 and opponents 9 give a gap of -4, so possCat becomes 3.
        /// </summary>
        private ProcessRankObject processRanking(List<InfoRO> __ranking_array)
        {
            PlayerFeelObject playerFeelObject = processRankingToFeel(__ranking_array[0]);
            int ownPossibility = processRankingToPossibility(__ranking_array[__ranking_array.Count - 1]);
            int otherPossibility = processRankingToPossibility(__ranking_array[__ranking_array.Count - 1], _other: true);
            int possibilityDiff = ownPossibility - otherPossibility;
            if (possibilityDiff < -3)
            {
                ownPossibility -= 2;
            }
            else if (possibilityDiff < -1)
            {
                ownPossibility--;
            }
            else if (possibilityDiff > 3)
            {
                ownPossibility++;
            }
            return new ProcessRankObject(playerFeelObject, ownPossibility);
        }

        /// <summary>
        /// Converts the chance figures into percentages. Example: otherHigh 20 and otherRanking 80
        /// give winFeelPerc 75. ownRanking 40 against otherRanking 60 gives otherChanceFeelPerc
        /// 150, oppDiffPerc about 66.7 and oppDiff -20. Both ratio values are 0 when ownRanking is
        /// 0.
        /// </summary>
        private PlayerFeelObject processRankingToFeel(InfoRO __rankingObj)
        {
            double ownRanking = __rankingObj.ownRanking;
            double otherRanking = __rankingObj.otherRanking;
            double otherHigh = __rankingObj.otherHigh;
            double winFeelPerc = 100.0 - otherHigh * 100.0 / otherRanking;
            double otherChanceFeelPerc = ((ownRanking != 0.0) ? (otherRanking * 100.0 / ownRanking) : 0.0);
            double oppDiffPerc = ((ownRanking != 0.0) ? (ownRanking * 100.0 / otherRanking) : 0.0);
            double oppDiff = ownRanking - otherRanking;
            return new PlayerFeelObject
            {
                winFeelPerc = winFeelPerc,
                otherChanceFeelPerc = otherChanceFeelPerc,
                oppDiff = oppDiff,
                oppDiffPerc = oppDiffPerc
            };
        }

        /// <summary>
        /// Finds the win feel's place among the street's feel thresholds, using the same rule as
        /// lookupRankingInArray. An unrecognised key falls back to the preflop thresholds, and an
        /// empty key gives 0.
        /// </summary>
        private int processWinFeel(double __winFeel, string __stateKind)
        {
            if (__stateKind == "" || __stateKind == "winner")
            {
                return 0;
            }
            double[] feelArray = __stateKind switch
            {
                "preflop" => conf.rank_preflop.ranking_feel_array,
                "flop" => conf.rank_flop.ranking_feel_array,
                "turn" => conf.rank_turn.ranking_feel_array,
                "river" => conf.rank_river.ranking_feel_array,
                _ => conf.rank_preflop.ranking_feel_array,
            };
            int length = feelArray.Length;
            int result = 0;
            for (int i = 0; i < length; i++)
            {
                if (__winFeel <= feelArray[i])
                {
                    break;
                }
                result = i;
            }
            return result;
        }

        /// <summary>
        /// Places the own ranking, or the opponents' ranking when _other is set, among the config's
        /// integer thresholds, using the same rule as lookupRankingInArray.
        /// </summary>
        private int processRankingToPossibility(InfoRO __rankingObj, bool _other = false)
        {
            double ranking = ((!_other) ? __rankingObj.ownRanking : __rankingObj.otherRanking);
            int[] rankingToPossibility_array = conf.rankingToPossibility_array;
            int length = rankingToPossibility_array.Length;
            int result = 0;
            for (int i = 0; i < length; i++)
            {
                if (ranking <= (double)rankingToPossibility_array[i])
                {
                    break;
                }
                result = i;
            }
            return result;
        }

        /// <summary>
        /// Blends the two categories as a weighted average rounded up, using the street's two
        /// weights, and also stores the result in cat. Example: weights 3 and 1 with feel 6 and
        /// possibility 9 give 27 / 4 = 6.75, so 7.
        /// </summary>
        private int combineFeelAndPossibility(int __feelCat, int __possCat, string __stateKind)
        {
            int[] feelAndPosObj = null;
            if (__stateKind == "" || __stateKind == "winner")
            {
                return 0;
            }
            feelAndPosObj = conf.GetFeelAndPosArray_State(__stateKind);
            int weightSum = 0;
            int weightedSum = 0;
            int weight = 0;
            if (feelAndPosObj != null)
            {
                weight = feelAndPosObj[0];
            }
            weightSum += weight;
            weightedSum += weight * __feelCat;
            weight = 0;
            if (feelAndPosObj != null)
            {
                weight = feelAndPosObj[1];
            }
            weightSum += weight;
            weightedSum += weight * __possCat;
            return cat = PokerMath.CeilToInt((double)weightedSum / (double)weightSum);
        }

        /// <summary>
        /// Returns true to call. A nearly committed seat calls at once. Otherwise a call limit is
        /// built from the config and adjusted for call size, players already in, irritation and
        /// memory of this player. It is clamped to 0 through 8 and compared with a balance score
        /// for calling. A score short of the limit can still call through decideToBluffCall.
        /// </summary>
        private bool decideToCall(GeneralInfoObject __infoObj, string __stateKind)
        {
            if (__infoObj == null || conf == null || __stateKind == "" || __stateKind == "winner")
            {
                return false;
            }
            double limitInfluence = 0.0;
            // A seat with over 90% of its chips already in the pot calls. Example: 950 in with 50
            // behind is 95%.
            if ((double)(__infoObj.ownTotalRoundBet * 100) / (double)(__infoObj.ownTotalRoundBet + pokerPlayerInfo.Stack) > 90.0)
            {
                return true;
            }
            // A seat with chips in and less than one bet unit behind also calls.
            if (__infoObj.ownTotalRoundBet > 0 && pokerPlayerInfo.Stack < __infoObj.bigBlindBet)
            {
                return true;
            }
            // The call limit moves with the call size. The influence share of callLimit is
            // subtracted by half and added back in proportion to BA/12. Example: callLimit 5 and
            // influence 40 give limitInfluence 2. Then 0 units gives 4, 6 units gives 5 and 12 units gives 6.
            double num3 = __infoObj.blindAmountToCall * 100 / 12.0;
            limitInfluence = (double)conf.callLimitInfluence * conf.callLimit / 100.0;
            double addedInfluence = num3 * limitInfluence / 100.0;
            double callLimit = conf.callLimit - limitInfluence / 2.0 + addedInfluence;
            // For calls above one unit, the limit grows with the number of players already in
            // before this seat, relative to the street's called count. It also grows with the call
            // size relative to the street's ba, and each share is capped at 100%. Example: called
            // 4 with 2 players in is 50%, and with infl 0.4 that is 0.2. With ba 4, a 2-unit call
            // halves this to 0.1, so a limit of 5 becomes 5.5.
            if (__infoObj.blindAmountToCall > 1)
            {
                PlayerToManyCalledObject playerToManyCalledObject = null;
                switch (__stateKind)
                {
                    case "preflop":
                        playerToManyCalledObject = conf.toManyCalled_preflop_obj;
                        break;
                    case "flop":
                        playerToManyCalledObject = conf.toManyCalled_flop_obj;
                        break;
                    case "turn":
                        playerToManyCalledObject = conf.toManyCalled_turn_obj;
                        break;
                    case "river":
                        playerToManyCalledObject = conf.toManyCalled_river_obj;
                        break;
                }
                num3 = __infoObj.playersAmountBeforeMe * 100.0 / playerToManyCalledObject.called;
                if (num3 > 100.0)
                {
                    num3 = 100.0;
                }
                double calledIncrease = num3 * playerToManyCalledObject.infl / 100.0;
                double baPerc = __infoObj.blindAmountToCall * 100 / playerToManyCalledObject.ba;
                if (baPerc > 100.0)
                {
                    baPerc = 100.0;
                }
                calledIncrease = baPerc * calledIncrease / 100.0;
                callLimit += callLimit * calledIncrease;
            }
            if (callLimit > 8.0)
            {
                callLimit = 8.0;
            }
            // Irritation lowers the limit by up to InflMax_call, scaled by the steamy influence,
            // so the bot calls more readily.
            if (__infoObj.steamyInflPerc > 0f)
            {
                double steamyReduction = __infoObj.steamyInflPerc * conf.steamyObj.InflMax_call / 100.0;
                callLimit -= steamyReduction;
            }
            // Memory of this player adjusts the limit preflop, or when someone raised and more
            // than one unit is owed. Reliability is averageAsked as a share of mem_reli, capped at
            // 100%. It scales the maximum shift maxMem, which is chosen by whether anyone raised.
            if ((__infoObj.playersRaisedInTurn > 0 && __infoObj.blindAmountToCall > 1) || __stateKind == "preflop")
            {
                MemoryInfo memoryInfo = pokerMemory.getMemoryInfo(pokerPlayerInfo.PlayerId, pokerGameData);
                if (memoryInfo != null)
                {
                    float memAverage = memoryInfo.average;
                    float memAverageAsked = memoryInfo.averageAsked;
                    double maxMem;
                    if (__infoObj.playersRaisedInTurn > 0)
                    {
                        _ = conf.mem_reli;
                        maxMem = conf.maxMem;
                    }
                    else
                    {
                        _ = conf.mem_reli_noRaise;
                        maxMem = conf.maxMem_noRaise;
                    }
                    double reliabilityPerc = (double)(memAverageAsked * 100f) / conf.mem_reli;
                    if (reliabilityPerc > 100.0)
                    {
                        reliabilityPerc = 100.0;
                    }
                    double memWeight = reliabilityPerc * maxMem / 100.0;
                    // The shift grows with how far the memory average is below 20 and reaches full
                    // size at 30 below. Example: an average of 5 is 15 below, or 50%, so a weight
                    // of 2 lowers the limit by 1. An average above 20 raises the limit instead, by
                    // half the weight, but only after a raise.
                    double averageGap = Math.Round((double)(20f - memAverage));
                    if (averageGap > 0.0)
                    {
                        double gapPerc = averageGap * 100.0 / 30.0;
                        if (gapPerc > 100.0)
                        {
                            gapPerc = 100.0;
                        }
                        double memAdjustment = gapPerc * memWeight / 100.0;
                        callLimit -= memAdjustment;
                    }
                    else if (__infoObj.playersRaisedInTurn > 0)
                    {
                        averageGap *= -1.0;
                        memWeight /= 2.0;
                        double gapPerc = averageGap * 100.0 / 30.0;
                        if (gapPerc > 100.0)
                        {
                            gapPerc = 100.0;
                        }
                        double memAdjustment = gapPerc * memWeight / 100.0;
                        callLimit += memAdjustment;
                    }
                }
            }
            if (callLimit > 8.0)
            {
                callLimit = 8.0;
            }
            else if (callLimit < 0.0)
            {
                callLimit = 0.0;
            }
            // The balance score for calling is lowered when earlier raises carry a penalty, and
            // the weaker the raise score, the larger the cut. Example: raise score 6 and penalty
            // 50 take 4 * 0.5 = 2 off, with the result floored at 0.
            double toCallRanking = decideBalanceAverage(__infoObj, conf.decideConf["decision_balance_" + __stateKind + "_obj"], "toCall");
            if (__infoObj.ranking_alreadyRaised > 0.0)
            {
                double raiseRanking = decideBalanceAverage(__infoObj, conf.decideConf["decision_balance__raise_" + __stateKind + "_obj"], "toRaise");
                double raisePressure = (10.0 - raiseRanking) * (__infoObj.ranking_alreadyRaised / 100.0);
                toCallRanking -= raisePressure;
                if (toCallRanking < 0.0)
                {
                    toCallRanking = 0.0;
                }
            }
            checkNervousChanges(__infoObj, toCallRanking, callLimit);
            if (toCallRanking >= callLimit)
            {
                return true;
            }
            if (decideToBluffCall(__infoObj, __stateKind, toCallRanking))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true to call anyway. It refuses when investPerc is under 110 while the call is
        /// 300% or more of the chips already in. It also refuses when the call score is below 3.5.
        /// Otherwise it builds a limit from bluffCallLimit and calls when cat exceeds it, or on the
        /// river when possCat is above 6.
        /// </summary>
        private bool decideToBluffCall(GeneralInfoObject __infoObj, string __stateKind, double __toCallRanking)
        {
            if (__stateKind == "" || __stateKind == "winner")
            {
                return false;
            }
            if (__infoObj.investPerc < 110f && __infoObj.percToCall >= 300f)
            {
                return false;
            }
            if (__toCallRanking < 3.5)
            {
                return false;
            }
            double bluffCallLimit = conf.bluffCallLimit;
            if (__infoObj.playersStillPlaying > 3)
            {
                // Each player still in beyond 3 raises the limit by a twelfth of its base.
                // Example: limit 6 with 5 players gives 6 + 0.5 * 2 = 7.
                bluffCallLimit += bluffCallLimit / 12.0 * (double)(__infoObj.playersStillPlaying - 3);
            }
            // From investPerc 140 up, the limit rises in step with percToCall, by 1.7 when
            // percToCall is 350.
            if (__infoObj.investPerc >= 140f)
            {
                double maxIncrease = 1.7;
                double percToCallScaled = (double)__infoObj.percToCall * 100.0 / 350.0;
                bluffCallLimit += percToCallScaled * maxIncrease / 100.0;
            }
            // A call of 20% of the stack or less lowers the limit: by 1.4 for a free call, falling
            // to nothing at 20%. Example: a call of 10% lowers it by 0.7.
            long callStackPerc = PokerMath.RoundToLong((double)__infoObj.toCall * 100.0 / (double)pokerPlayerInfo.Stack);
            if (callStackPerc <= 20)
            {
                double maxReduction = 1.4;
                double reductionPerc = 100.0 - (double)callStackPerc * 100.0 / 20.0;
                bluffCallLimit -= reductionPerc * maxReduction / 100.0;
            }
            if ((double)cat <= bluffCallLimit)
            {
                if (__stateKind != "river" || (double)possCat <= 6.0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true to raise when the raise score, after slow-play, repeated-raise and steamy
        /// shifts, reaches the street's aim scaled by raiseModifier. It records the score after
        /// slow play in decideToRaiseRanking, which getRaiseAmount sizes from. It records the final
        /// score in raiseRankingBase, which decide passes to the bluff raise. With nothing left to
        /// spend it refuses unless __force is set.
        /// </summary>
        private bool decideToRaise(GeneralInfoObject __infoObj, string __stateKind, bool __force)
        {
            if (__infoObj.toSpend == 0L && !__force)
            {
                return false;
            }
            if (__stateKind == "" || __stateKind == "winner")
            {
                return false;
            }
            if (conf == null || conf.decideConf == null)
            {
                return false;
            }
            double raiseRanking = decideBalanceAverage(__infoObj, conf.decideConf["decision_balance__raise_" + __stateKind + "_obj"], "toRaise");
            double raiseAim = conf.decideConf["decision_balance__raise_" + __stateKind + "_obj"]["decideToRaiseAim"];
            raiseAim *= conf.raiseModifier;
            double slowPlayAmount = calculateSlowPlay(raiseRanking, raiseAim, __stateKind, __infoObj);
            raiseRanking -= slowPlayAmount;
            if (raiseRanking <= 0.0)
            {
                raiseRanking = 0.0;
            }
            __infoObj.decideToRaiseRanking = raiseRanking;
            // More than one raise by others this street cuts the score by a tenth per raise.
            // Example: a score of 7 after 3 raises loses 2.1, leaving 4.9.
            int raisedThisTurn = __infoObj.raisedThisTurn;
            if (raisedThisTurn > 1)
            {
                double repeatReduction = raiseRanking * ((double)raisedThisTurn / 10.0);
                raiseRanking -= repeatReduction;
                if (raiseRanking < 0.0)
                {
                    raiseRanking = 0.0;
                }
            }
            if (__infoObj.steamyInflPerc > 0f)
            {
                raiseRanking += (double)__infoObj.steamyInflPerc * conf.steamyObj.InflMax_raise / 100.0;
            }
            __infoObj.raiseRankingBase = raiseRanking;
            if (raiseRanking >= raiseAim)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws a random extra in bet units between the street's minimum and maximum for the
        /// rounded raise score. It rounds the extra to a multiple of 10 and then scales it up more
        /// for stronger levels. Example: min 2, max 4 and a draw of 1 with a unit of 100 give 300.
        /// Level 7 has negLevelPerc 30 and a factor of 1.28, so the extra becomes 384.
        /// </summary>
        private int getRaiseAmount(GeneralInfoObject __infoObj, string __stateKind)
        {
            if (__stateKind == "" || __stateKind == "winner")
            {
                return 0;
            }
            long index = PokerMath.RoundToLong(__infoObj.decideToRaiseRanking);
            double raiseMin = conf.GetRaiseAmountMin_preflop_array(__stateKind)[index];
            double raiseRange = conf.GetRaiseAmountMax_preflop_array(__stateKind)[index] - raiseMin;
            double randomPart = PokerMath.RandomDouble(0.0, raiseRange);
            double amount = PokerMath.Round((raiseMin + randomPart) * (double)__infoObj.bigBlindBet / 10.0) * 10.0;
            amount = PokerMath.Round(amount * (1.0 + (double)(100 - negLevelPerc) * 0.4 / 100.0));
            if (amount <= 0.0)
            {
                amount = 0.0;
            }
            return (int)amount;
        }

        /// <summary>
        /// Picks at most one bluff kind per call, in priority order, records it in playerAction and
        /// gives it a base score. The score loses 1 for a raise score under 2 and 1 for more than 2
        /// players still to act. A positive score is then sized by getBluffRaiseAmount. The label
        /// stays recorded even when the score drops to 0.
        /// </summary>
        private long decideToBluffRaise(GeneralInfoObject __infoObj, string __stateKind, double _raiseRanking)
        {
            if (__stateKind == "" || __stateKind == "winner")
            {
                return 0L;
            }
            long result = 0L;
            double bluffRanking = 0.0;
            // A probe or steal already recorded, or a slow play, blocks further bluff raises.
            // playerAction is created in Init and recreated in decide when the round number changes.
            if (playerAction.bluff == "probe" || playerAction.bluff == "steal")
            {
                return 0L;
            }
            if (playerAction.slowPlay)
            {
                return 0L;
            }
            // Probes with a chance category of 7 or more when otherChanceFeel exceeds 150 and no
            // raise is recorded in turnObj.
            if (chanceCat >= 7 && otherChanceFeel > 150.0 && turnObj.playersRaised == 0)
            {
                playerAction.bluff = "probe";
                bluffRanking = 1.0;
            }
            else if ((double)chanceCat >= 6.4 && otherChanceFeel < 140.0 && (double)PokerMath.CeilToInt(PokerMath.RandomDouble(10.0)) < conf.bluffConfig.smallScareMax)
            {
                playerAction.bluff = "probe";
                bluffRanking = 2.0;
            }
            else if (oppDiff < 0.0 && chanceCat >= 5 && otherChanceFeel < 160.0 && playerAction.bluff != "badFuture" && PokerMath.CeilToInt(PokerMath.RandomDouble(5.0)) > 2)
            {
                playerAction.bluff = "badFuture";
                bluffRanking = ((!(oppDiff > -8.0)) ? (3.0 + PokerMath.Round(PokerMath.RandomDouble(3.0))) : (1.0 + PokerMath.Round(PokerMath.RandomDouble(2.0))));
            }
            else if (possCat > 8 && chanceCat <= 6)
            {
                playerAction.bluff = "goodFuture";
                bluffRanking = 2.0 + PokerMath.Round(PokerMath.RandomDouble(2.0));
            }
            else if (turnObj.playersRaised == 0 && cat >= 5 && (double)__infoObj.playersAmount_aHead <= -1.0 + (double)PokerMath.CeilToInt(PokerMath.RandomDouble(3.0)))
            {
                if (PokerMath.Round(PokerMath.RandomDouble(10.0)) <= conf.bluffConfig.stealMax)
                {
                    playerAction.bluff = "steal";
                    bluffRanking = 1.0 + PokerMath.Round(PokerMath.RandomDouble(3.0));
                }
                else if (__infoObj.investPerc >= 240f)
                {
                    playerAction.bluff = "steal";
                    bluffRanking = 2.0 + PokerMath.Round(PokerMath.RandomDouble(3.0));
                }
            }
            else if (turnObj.playersRaised == 0 && cat >= 3 && (double)__infoObj.playersAmount_aHead < 2.0 && (double)PokerMath.CeilToInt(PokerMath.RandomDouble(10.0)) < conf.bluffConfig.riskyStealMax)
            {
                playerAction.bluff = "steal";
                bluffRanking = 1.0 + PokerMath.Round(PokerMath.RandomDouble(1.0));
            }
            else if (oppDiffPerc > 44.0 && otherChanceFeel < 500.0 && otherChanceFeel >= 180.0 && turnObj.playersRaised < 2)
            {
                double fakeRoll = PokerMath.Round(PokerMath.RandomDouble(10.0));
                double fakeMax = conf.bluffConfig.fakeMax;
                if (__infoObj.steamyInflPerc >= 80f)
                {
                    fakeMax += 1.0;
                }
                if (__infoObj.steamyInflPerc == 100f)
                {
                    fakeMax += 1.0;
                }
                if (fakeRoll <= fakeMax)
                {
                    playerAction.bluff = "faking higher card";
                    bluffRanking = 2.0 + PokerMath.Round(PokerMath.RandomDouble(4.0));
                }
            }
            if (_raiseRanking < 2.0)
            {
                bluffRanking -= 1.0;
                if (bluffRanking < 0.0)
                {
                    bluffRanking = 0.0;
                }
            }
            if ((double)__infoObj.playersAmount_aHead > 2.0)
            {
                bluffRanking -= 1.0;
                if (bluffRanking < 0.0)
                {
                    bluffRanking = 0.0;
                }
            }
            if (bluffRanking > 0.0)
            {
                result = getBluffRaiseAmount(__infoObj, __stateKind, bluffRanking);
            }
            return result;
        }

        /// <summary>
        /// Draws a multiple of the bet unit between the street's minimum and maximum for the
        /// rounded bluff score, both scaled by bluffRaiseModifier. Example: min 2, max 3, modifier
        /// 1 and a draw of 0.5 give 2.5 units, or 250 with a unit of 100. decide treats this as the
        /// total put in.
        /// </summary>
        private long getBluffRaiseAmount(GeneralInfoObject __infoObj, string __stateKind, double __bluffRanking)
        {
            if (__stateKind == "" || __stateKind == "winner")
            {
                return 0L;
            }
            long index = PokerMath.RoundToLong(__bluffRanking);
            double raiseMin = conf.bluffConfig.raiseMin[__stateKind][index] * conf.bluffRaiseModifier;
            double randomPart = PokerMath.RandomDouble(conf.bluffConfig.raiseMax[__stateKind][index] * conf.bluffRaiseModifier - raiseMin);
            long amount = PokerMath.RoundToLong((raiseMin + randomPart) * (double)__infoObj.bigBlindBet);
            if (amount <= 0)
            {
                amount = 0L;
            }
            return amount;
        }

        /// <summary>
        /// Scores a decision around cat. The weighted mean of the infoObj values named by the
        /// balance keys, on a 0-to-10 scale, shifts cat by up to half the swing either way, and the
        /// swing shrinks as cat grows. Example: cat 6 gives swing 2, and a mean of 7.5 shifts it by
        /// -1 + 1.5 = 0.5, giving 6.5. Cat 10 or more returns 10, zero total weight returns cat,
        /// and the result is floored at 0.
        /// </summary>
        private double decideBalanceAverage(GeneralInfoObject __infoObj, DecideBalanceObject __balanceObj, string __debugName)
        {
            double swing = (double)((10 - cat) * 5) / 10.0;
            if (swing <= 0.0)
            {
                return 10.0;
            }
            double weightSum = 0.0;
            double weightedSum = 0.0;
            foreach (KeyValuePair<string, double> item in __balanceObj)
            {
                double value = __infoObj.GetValue(item.Key);
                double weight = item.Value;
                weightedSum += value * weight;
                weightSum += weight;
            }
            if (weightSum == 0.0)
            {
                return cat;
            }
            double meanPerc = weightedSum / weightSum * 100.0 / 10.0;
            double shift = -1.0 * (swing / 2.0) + meanPerc * swing / 100.0;
            shift = PokerMath.Round(shift * 100.0) / 100.0;
            double balance = (double)cat + shift;
            if (balance < 0.0)
            {
                balance = 0.0;
            }
            return balance;
        }

        /// <summary>
        /// Returns how much to hold the raise score back. Below a score of 6, it requires cat 6 or
        /// more, winFeel not below otherChanceFeel, possCat 5 or more and oppDiffPerc 100 or more;
        /// from 6 up these checks are skipped. The amount is 2 plus a random part up to
        /// slowPlayRandomMin. On the river it is only a random part up to slowPlayRandomMax, and 0
        /// when nobody is still to act. A nonzero amount marks the slow play, which blocks bluff
        /// raises for the rest of the round.
        /// </summary>
        private long calculateSlowPlay(double __raiseRanking, double __aim, string __state, GeneralInfoObject __infoObj)
        {
            if (__state == "" || __state == "winner")
            {
                return 0L;
            }
            if (!(__raiseRanking >= 6.0))
            {
                if (cat < 6)
                {
                    return 0L;
                }
                if (winFeel < otherChanceFeel)
                {
                    return 0L;
                }
                if (possCat < 5)
                {
                    return 0L;
                }
                if (oppDiffPerc < 100.0)
                {
                    return 0L;
                }
            }
            long slowPlayAmount = 2L;
            int randomRange = conf.slowPlayRandomMin;
            if (__state == "river")
            {
                slowPlayAmount = 0L;
                randomRange = conf.slowPlayRandomMax;
                if (__infoObj.playersAmount_aHead == 0)
                {
                    return 0L;
                }
            }
            slowPlayAmount += PokerMath.RoundToLong(PokerMath.RandomDouble(randomRange));
            if (slowPlayAmount == 0)
            {
                return 0L;
            }
            playerAction.slowPlay = true;
            return slowPlayAmount;
        }

        /// <summary>
        /// Raises irritation after a loss in proportion to the chips lost in bet units, and a scale
        /// of 0 becomes 0.5. Example: 5 units lost, maxBa 50 and stepDevider 2 give a scale of 5,
        /// and with step 3 the increase is 15. Ordinary increases under 10 are multiplied by 1.6.
        /// Default losses are multiplied by 0.4 and capped at 13. Irritation itself is capped at
        /// 100.
        /// </summary>
        public void addSteamy(bool __badBeat = false, bool _closedCards = false, bool defaultLose = false, string _reason = "")
        {
            long betUnit = ((_relevantBet >= pokerGameData.bigBlindAmount) ? _relevantBet : pokerGameData.bigBlindAmount);
            long lossUnits = PokerMath.RoundToLong((double)pokerPlayerInfo.TotalBet / (double)betUnit);
            double maxBa = (__badBeat ? conf.steamyObj.maxBaBadBeat : conf.steamyObj.maxBa);
            double stepScale = PokerMath.RoundToLong(lossUnits * 100 / maxBa / conf.steamyObj.stepDevider);
            if (stepScale == 0.0)
            {
                stepScale = 0.5;
            }
            double irritationIncrease = 0.0;
            if (__badBeat)
            {
                irritationIncrease = stepScale * conf.steamyObj.stepBadBeat;
            }
            else if (_closedCards)
            {
                irritationIncrease = stepScale * conf.steamyObj.stepClosed;
            }
            else
            {
                irritationIncrease = stepScale * conf.steamyObj.step;
            }
            if (!defaultLose)
            {
                if (irritationIncrease < 10.0)
                {
                    irritationIncrease = PokerMath.Round(irritationIncrease * 1.6);
                }
            }
            else
            {
                irritationIncrease = PokerMath.Round(irritationIncrease * 0.4);
                if (irritationIncrease > 13.0)
                {
                    irritationIncrease = 13.0;
                }
            }
            playerBehavior.irritation += irritationIncrease;
            // Keeps the size of this increase so that didBigIrritationIncrease can check it.
            playerBehavior.altIrritation = irritationIncrease;
            if (playerBehavior.irritation > 100.0)
            {
                playerBehavior.irritation = 100.0;
            }
        }

        public void setLucky(bool p_mode)
        {
            _lucky = p_mode;
        }

        public bool isLucky()
        {
            return _lucky;
        }

        /// <summary>
        /// Uses the same threshold at which getGeneralInfoObj starts the 80% steamy influence.
        /// </summary>
        public bool isSteamy()
        {
            return playerBehavior.irritation >= conf.steamyObj.steamyLevel;
        }

        /// <summary>
        /// True when the last addSteamy increase was 10 or more.
        /// </summary>
        public bool didBigIrritationIncrease()
        {
            return playerBehavior.altIrritation >= 10.0;
        }

        /// <summary>
        /// Lowers irritation by a fixed reduction. After a good call it instead lowers it by
        /// reductionGoodCall per bet unit invested, capped at 3 units, and no units invested means
        /// no change. Strictly above the steamy threshold, the reduction is scaled by
        /// reductionRatioWhenSteamed. Irritation never goes below 0.
        /// </summary>
        public void reduceSteamy(bool __goodCall = false, string _reason = "")
        {
            double reduction = 0.0;
            if (playerBehavior.irritation == 0.0)
            {
                return;
            }
            if (__goodCall)
            {
                long betUnit = ((_relevantBet >= pokerGameData.bigBlindAmount) ? _relevantBet : pokerGameData.bigBlindAmount);
                long unitsInvested = PokerMath.RoundToLong((double)pokerPlayerInfo.TotalBet / (double)betUnit);
                if (unitsInvested == 0)
                {
                    return;
                }
                if (unitsInvested > 3)
                {
                    unitsInvested = 3L;
                }
                reduction = conf.steamyObj.reductionGoodCall * (double)unitsInvested;
            }
            else
            {
                reduction = conf.steamyObj.reduction;
            }
            if (playerBehavior.irritation > conf.steamyObj.steamyLevel)
            {
                reduction *= conf.steamyObj.reductionRatioWhenSteamed;
            }
            playerBehavior.irritation -= reduction;
            if (playerBehavior.irritation < 0.0)
            {
                playerBehavior.irritation = 0.0;
            }
        }

        public void checkNervousChanges(GeneralInfoObject __infoObj, double __ranking, double __limit)
        {
        }
    }
}
