using IxdeTo.PokerEngine;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// Computer opponent. Its style comes from conf, chosen by player type and level, and its mood
    /// comes from irritation and nervousness in playerBehavior.
    /// </summary>
    public class Bot : MonoBehaviour
    {
        public int pokerLevel;

        public int styleId;

        public int negLevel;

        public int lastRoundAsked;

        public int chanceCat;

        public int cat;

        public int possCat;

        public long negLevelPerc;

        private double winFeel;

        private double otherChanceFeel;

        private double oppDiff;

        private double oppDiffPerc;

        private string lastStateAsked;

        public PlayerConfig conf;

        private bool allowTrace;

        public List<InfoRO> chance_array = new List<InfoRO>();

        public const int CONSIDERED_BIG_IRRITATION_INCREASE = 10;

        private bool _lucky;

        public long _relevantBet;

        private RaiseValues _raiseValues;

        public PokerPlayerInfo pokerPlayerInfo;

        public PokerGameData pokerGameData;

        private PlayerBehavior playerBehavior;

        private PlayerAction playerAction;

        private PokerTurnObject turnObj = new PokerTurnObject();

        private PokerMemory pokerMemory;

        /// <summary>
        /// Must run before decide, addSteamy or reduceSteamy, which all read conf, the game data
        /// and the behaviour objects created here.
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
            // Example: level 7 gives negLevel 3 and negLevelPerc 30. This later scales raise sizes
            // in getRaiseAmount.
            negLevel = 10 - pokerLevel;
            negLevelPerc = PokerMath.RoundToLong((double)(negLevel * 100) / (double)10);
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
            // About 20% of bots start nervous, 20% steamy and 60% unaltered.
            double num = PokerMath.RandomDouble(0.0, 100.0);
            if (num < 20.0)
            {
                // conf must be set before this, which the switch above guarantees.
                makeCharacterAlteration("nervous");
            }
            else if (num < 40.0)
            {
                makeCharacterAlteration("steamy");
            }
            pokerPlayerInfo = _initObj;
        }

        /// <summary>
        /// Sets the bet unit for this round. Values below the big blind are replaced by the big
        /// blind wherever the unit is used.
        /// </summary>
        public void StartNewRound(long relevantBet)
        {
            _relevantBet = relevantBet;
        }

        private void makeCharacterAlteration(string __type)
        {
            if (__type == "steamy")
            {
                // A steamy bot gets irritated in larger steps and reaches the steamy level 10
                // points sooner.
                conf.steamyObj.step += 6.0;
                conf.steamyObj.steamyLevel -= 10.0;
            }
            else if (__type == "nervous")
            {
                // The nervous alteration widens the nervous thresholds. This class only writes
                // these values.
                conf.nervousObj.maxUnsureRanking += 15.0;
                conf.nervousObj.maxBaRanking += 20.0;
                conf.nervousObj.maxBA -= 5.0;
            }
        }

        private string GetRoundStateToString(RoundState roundState)
        {
            string text = "";
            switch (roundState)
            {
                case RoundState.Flop:
                    text = "flop";
                    break;
                case RoundState.PreFlop:
                    text = "preflop";
                    break;
                case RoundState.River:
                    text = "river";
                    break;
                case RoundState.Turn:
                    text = "turn";
                    break;
                default:
                    Debug.LogError((object)("ERROR GetRoundStateToString -> roundState = " + roundState));
                    break;
            }
            return text;
        }

        private List<InfoRO> GetChanceArray()
        {
            return ChanceCalculator.Instance.getInfo(pokerPlayerInfo.SeatIndex, pokerGameData.Players.Count, GetRoundStateToString(pokerGameData.RoundState), pokerPlayerInfo.HandCards, pokerGameData.TableCards, pokerGameData.CardData.GetExcludedCards());
        }

        /// <summary>
        /// Chooses one action per turn: call or fold when something is owed, then maybe a raise,
        /// then maybe a bluff. The amount is then adjusted for minimum raises, all-in cases and
        /// rounding.
        /// </summary>
        public PlayerDecideVO decide(PokerGameData gameData)
        {
            _raiseValues.CreateSteps(gameData.bigBlindAmount, gameData.MinimalBet, pokerPlayerInfo.Stack);
            pokerGameData = gameData;
            bool flag = false;
            // Chips still needed to match the highest total bet, capped at the stack, so a short
            // stack is treated as a call for everything it has.
            long num = pokerGameData.CurrentHighestTotalBet - pokerPlayerInfo.TotalBet;
            if (num > pokerPlayerInfo.Stack)
            {
                num = pokerPlayerInfo.Stack;
            }
            string text = GetRoundStateToString(pokerGameData.RoundState);
            if (playerBehavior.nervous == 0.0)
            {
                playerBehavior.nervous = 0.0;
            }
            // Nervousness decays by 20 on every decision and never drops below 0.
            playerBehavior.nervous -= 20.0;
            if (playerBehavior.nervous < 0.0)
            {
                playerBehavior.nervous = 0.0;
            }
            GeneralInfoObject generalInfoObj = getGeneralInfoObj(num, text);
            // The chance data and the derived categories are rebuilt only when the street or the
            // round number changes. Later decisions on the same street reuse winFeel, cat, possCat
            // and the other cached values.
            if (lastStateAsked != text)
            {
                flag = true;
                chance_array = new List<InfoRO>();
            }
            else if (lastRoundAsked != pokerGameData.RoundNumber)
            {
                flag = true;
                chance_array = new List<InfoRO>();
            }
            if (lastRoundAsked != pokerGameData.RoundNumber)
            {
                playerAction = new PlayerAction();
            }
            lastStateAsked = text;
            lastRoundAsked = pokerGameData.RoundNumber;
            if (flag)
            {
                if (chance_array.Count == 0)
                {
                    chance_array = GetChanceArray();
                }
                ProcessRankObject processRankObject = processRanking(chance_array);
                PlayerFeelObject feelObj = processRankObject.feelObj;
                winFeel = feelObj.winFeelPerc;
                otherChanceFeel = feelObj.otherChanceFeelPerc;
                possCat = processRankObject.possCat;
                oppDiff = feelObj.oppDiff;
                oppDiffPerc = feelObj.oppDiffPerc;
                chanceCat = processWinFeel(feelObj.winFeelPerc, text);
                cat = combineFeelAndPossibility(chanceCat, processRankObject.possCat, text);
            }
            long val = num;
            if (val > pokerPlayerInfo.Stack)
            {
                val = pokerPlayerInfo.Stack;
            }
            PokerAction action = PokerAction.CHECK;
            long raiseAmount = 0L;
            bool flag2 = false;
            if (num != 0)
            {
                if (decideToCall(generalInfoObj, text))
                {
                    flag2 = true;
                    action = PokerAction.CALL;
                    raiseAmount = val;
                    generalInfoObj.toSpend -= val;
                }
                else
                {
                    action = PokerAction.FOLD;
                }
            }
            // Raising is considered only when not folding. A raise amount of 0 leaves the call or
            // check unchanged.
            if (action != PokerAction.FOLD && decideToRaise(generalInfoObj, text, false))
            {
                int raiseAmount2 = getRaiseAmount(generalInfoObj, text);
                if (raiseAmount2 > 0)
                {
                    action = PokerAction.RAISE;
                    raiseAmount += raiseAmount2;
                }
            }
            // Bluffing is considered after a check, a call or a fold, but never after a normal
            // raise.
            if (action != PokerAction.RAISE)
            {
                // A bluff raise is used only when it is larger than the amount needed to call. It
                // also replaces the amount entirely rather than adding to it.
                long num2 = decideToBluffRaise(generalInfoObj, text, generalInfoObj.raiseRankingBase);
                if (num2 > num)
                {
                    action = PokerAction.RAISE;
                    raiseAmount = num2;
                }
            }
            long stack = pokerPlayerInfo.Stack;
            // A raise above 95% of the stack becomes the whole stack. For example, with a stack of
            // 1000, a raise of 960 becomes 1000.
            if ((double)(raiseAmount * 100) / (double)stack > 95.0)
            {
                raiseAmount = stack;
            }
            // num4 is the part above the call. If it is below the minimal bet, it is topped up
            // when the extra is at most 10% of the amount or under 30% of the minimal bet.
            // Otherwise the raise is dropped. Example: call 100, amount 250, minimal bet 200 gives
            // an extra of 50. That is 20% of 250 and 25% of 200, so the amount becomes 300.
            if (action == PokerAction.RAISE && raiseAmount < stack)
            {
                long minimalBet = pokerGameData.MinimalBet;
                long num3 = raiseAmount;
                long num4 = num3 - num;
                if (num4 < minimalBet)
                {
                    long num5 = minimalBet - num4;
                    long num6 = stack - raiseAmount;
                    long num7 = ((num6 < num5) ? num6 : num5);
                    double num8 = (double)(num7 * 100) / (double)num3;
                    double num9 = (double)(num7 * 100) / (double)minimalBet;
                    if (num8 <= 10.0 || num9 < 30.0)
                    {
                        raiseAmount += num7;
                    }
                    else
                    {
                        raiseAmount = num;
                        // When the top-up is refused, the action becomes CHECK if nothing is owed,
                        // CALL if the bot had decided to call, and FOLD otherwise.
                        action = ((num == 0) ? PokerAction.CHECK : (flag2 ? PokerAction.CALL : PokerAction.FOLD));
                    }
                }
            }
            if (action == PokerAction.RAISE)
            {
                // If no opponent still in the hand can cover the new total, the raise becomes the
                // whole stack.
                if (CheckIfRaiseCanBeAllin(pokerPlayerInfo.SeatIndex, raiseAmount))
                {
                    raiseAmount = pokerPlayerInfo.Stack;
                }
                // The amount is snapped to the raise steps built at the start of decide from the
                // big blind, the minimal bet and the stack.
                raiseAmount = _raiseValues.GetRoundedRaiseValue(raiseAmount);
            }
            // A call that would leave less than one big blind behind becomes an all-in raise
            // instead.
            if (action == PokerAction.CALL && pokerPlayerInfo.Stack - raiseAmount < gameData.bigBlindAmount)
            {
                action = PokerAction.RAISE;
                raiseAmount = pokerPlayerInfo.Stack;
            }
            if (action == PokerAction.FOLD)
            {
                // A fold always reports an amount of 0.
                raiseAmount = 0L;
            }
            return new PlayerDecideVO(action, raiseAmount, pokerPlayerInfo.PlayerId);
        }

        public bool decideShowOrHideCard()
        {
            // Shows cards when the rounded random value from 0 to 10 is at most 3.
            return PokerMath.Round(PokerMath.RandomDouble(10.0)) <= 3.0;
        }

        private GeneralInfoObject getGeneralInfoObj(long __chipsNeededToCall, string __stateKind)
        {
            RaisedInfo raisedInfo = getAmountRaisedInfo();
            // The bet unit is the larger of the round's relevant bet and the big blind. Every
            // "blind amount" figure divides by this unit.
            long num = ((_relevantBet < pokerGameData.bigBlindAmount) ? pokerGameData.bigBlindAmount : _relevantBet);
            GeneralInfoObject obj = new GeneralInfoObject
            {
                bigBlindBet = num,
                toCall = __chipsNeededToCall,
                toSpend = pokerPlayerInfo.Stack,
                blindAmountToCall = PokerMath.RoundToLong((double)__chipsNeededToCall / (double)num),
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
            if (obj.playersAmount_aHead > obj.playersTotal)
            {
                obj.playersAmount_aHead = obj.playersTotal;
            }
            obj.playersAmountBeforeMe = obj.playersStillPlaying - 1 - obj.playersAmount_aHead;
            // Pot plus the call, as a percentage of what the bot has in after calling. Example:
            // pot 300, own total 50, call 50 gives 350 * 100 / 100 = 350.
            obj.investPerc = (obj.totalTableBet + __chipsNeededToCall) * 100 / obj.ownTotalValueOnTable;
            if (__chipsNeededToCall == 0 || obj.ownTotalRoundBet == 0)
            {
                obj.percToCall = 0f;
            }
            else
            {
                // The integer division happens before rounding, so this is a whole percentage of
                // the bot's own total bet.
                obj.percToCall = Mathf.Round((float)((long)obj.toCall * 100 / obj.ownTotalRoundBet));
                // With less than one bet unit left, the call percentage is capped at 50.
                if (obj.toSpend < obj.bigBlindBet && obj.percToCall > 50f)
                {
                    obj.percToCall = 50f;
                }
            }
            obj.raisedThisTurn = raisedInfo.timesRaisedInTurn;
            obj.ranking_baToCall = rankBaToCall(obj.blindAmountToCall, __stateKind);
            // The bot ranks 10 when nobody acts after it and 0 when every other player still in
            // acts after it.
            obj.ranking_position = rankPosition(obj.playersAmount_aHead, obj.playersStillPlaying - 1);
            obj.ranking_stillPlaying = rankStillPlaying(obj.playersStillPlaying - 1, obj.playersTotal - 1);
            // Chips in after calling, expressed in bet units.
            obj.ranking_alreadyEnoughIn = rankAlreadyEnoughIn(PokerMath.Round(obj.inAfterCall / obj.bigBlindBet), __stateKind);
            obj.ranking_alreadyRaised = rankAlreadyRaised(obj.playersRaisedInTurn, obj.playersStillPlaying, __stateKind, obj.blindAmountToCall);
            obj.ranking_state = rankState(__stateKind);
            obj.ranking_history_raise = rankHistoryRaise(obj.playersStillPlaying - 1, __stateKind);
            double irritation = playerBehavior.irritation;
            obj.steamyInflPerc = 0f;
            // Irritation maps to an influence of 0, 80 (steamy) or 100 (tilt), which later shifts
            // the call limit and the raise ranking.
            if (irritation >= conf.steamyObj.steamyLevel)
            {
                obj.steamyInflPerc = 80f;
                if (irritation >= conf.steamyObj.tiltLevel)
                {
                    obj.steamyInflPerc = 100f;
                }
            }
            return obj;
        }

        /// <summary>
        /// Returns true only when every other player who has not folded has a round bet plus stack
        /// no larger than the bot's total after the bet.
        /// </summary>
        private bool CheckIfRaiseCanBeAllin(int ownPlayerId, long __betToAdd)
        {
            long num = ((long)pokerPlayerInfo.TotalBet + __betToAdd);
            long num2 = 0L;
            long num3 = 0L;
            for (int i = 0; i < pokerGameData.Players.Count; i++)
            {
                PokerPlayerInfo pokerPlayerInfo = pokerGameData.Players[i];
                if (pokerPlayerInfo.PlayerId != ownPlayerId && pokerPlayerInfo.LastAction != PokerAction.FOLD)
                {
                    num2 = pokerPlayerInfo.RoundBet;
                    num3 = pokerPlayerInfo.Stack;
                    if (num2 + num3 > num)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private int getAmountPlayersAhead(int playerIndex)
        {
            int num = 0;
            int num2 = 0;
            bool flag = false;
            // Walks the seats circularly, starting after the bot and wrapping to seat 0 once. The
            // counter stops the loop after 20 steps.
            for (int i = playerIndex + 1; i != playerIndex; i++)
            {
                num2++;
                if (i >= pokerGameData.Players.Count)
                {
                    if (flag)
                    {
                        break;
                    }
                    i = 0;
                    flag = true;
                }
                PokerPlayerInfo player = pokerGameData.Players[i];
                if (checkIfPlayerShouldBeAsked(player) == "ask")
                {
                    num++;
                }
                if (num2 > 20)
                {
                    break;
                }
            }
            return num;
        }

        /// <summary>
        /// Returns a status string per player. Only "ask" counts as a player still to act.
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

        private int GetPlayerPlayingAmount()
        {
            int num = 0;
            for (int i = 0; i < pokerGameData.Players.Count; i++)
            {
                if (pokerGameData.Players[i].LastAction != PokerAction.FOLD)
                {
                    num++;
                }
            }
            return num;
        }

        private int GetPlayersAllinAmount()
        {
            int num = 0;
            for (int i = 0; i < pokerGameData.Players.Count; i++)
            {
                if (pokerGameData.Players[i].LastAction == PokerAction.ALLIN)
                {
                    num++;
                }
            }
            return num;
        }

        private int GetPlayerIndex(PokerPlayerInfo pokerPlayerInfo)
        {
            return pokerGameData.Players.LastIndexOf(pokerPlayerInfo);
        }

        private int GetPlayerRaisedInRound()
        {
            int num = 0;
            for (int i = 0; i < pokerGameData.Players.Count; i++)
            {
                PokerPlayerInfo pokerPlayerInfo = pokerGameData.Players[i];
                num += pokerPlayerInfo.RoundTimesRaised;
            }
            return num;
        }

        /// <summary>
        /// Returns the index of the last threshold that the value exceeds, with 0 both below the
        /// first threshold and between the first and second. Example: for [2,5,8], the value 6
        /// gives 1, 9 gives 2 and 1 gives 0. An empty or null array gives 0.
        /// </summary>
        private int lookupRankingInArray(double __value, double[] __lookup_array)
        {
            if (__lookup_array == null || __lookup_array.Length == 0)
            {
                return 0;
            }
            int num = __lookup_array.Length;
            int result = 0;
            for (int i = 0; i < num; i++)
            {
                if (__value <= __lookup_array[i])
                {
                    break;
                }
                result = i;
            }
            return result;
        }

        private double rankBaToCall(long __blindAmountToCall, string __stateKind)
        {
            if (__stateKind == "" || __stateKind == "winner" || conf == null)
            {
                return 0.0;
            }
            // Higher blind amounts to call give lower rankings: 10 minus the bucket index.
            return 10.0 - (double)lookupRankingInArray(__blindAmountToCall, conf.GetRank_State(__stateKind).ranking_baToCall_array);
        }

        private double rankPosition(int __playersHead, int __playersTotal)
        {
            double num = (double)(__playersHead * 10) / (double)__playersTotal;
            return 10.0 - num;
        }

        private double rankStillPlaying(int __stillPlaying, int __playersTotal)
        {
            // Fewer opponents left gives a higher ranking. Example: 2 of 6 opponents left gives 10
            // - 20/6, about 6.7.
            double num = (double)(__stillPlaying * 10) / (double)__playersTotal;
            return 10.0 - num;
        }

        private double rankState(string __state)
        {
            return conf.ranking_state_obj[__state];
        }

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
            // Raises this turn and raises in total are averaged per opponent still in the hand.
            // Each is bucketed and inverted, and the two results are averaged.
            double num = ((raisedInfo.timesRaisedInTurn != 0) ? ((double)raisedInfo.timesRaisedInTurn / (double)__stillPlaying) : 0.0);
            double num2 = ((raisedInfo.timesRaised != 0) ? ((double)raisedInfo.timesRaised / (double)__stillPlaying) : 0.0);
            int num3 = 10 - lookupRankingInArray(num, conf.GetRank_State(__state).hist_raiseTurn_array);
            int num4 = 10 - lookupRankingInArray(num2, conf.GetRank_State(__state).hist_raiseRound_array);
            return (double)(num3 + num4) / 2.0;
        }

        private double rankAlreadyEnoughIn(double __baInAfterCall, string __stateKind)
        {
            if (__stateKind == "" || __stateKind == "winner" || conf.GetRank_State(__stateKind) == null)
            {
                return 10.0;
            }
            return 10.0 - (double)lookupRankingInArray(__baInAfterCall, conf.GetRank_State(__stateKind).alreadyEnoughIn_array);
        }

        private double rankAlreadyRaised(int __amountRaisedThisTurn, int __playersLeft, string __stateKind, long __blindAmountToCall)
        {
            if (__amountRaisedThisTurn == 0 || __stateKind == "" || __stateKind == "winner")
            {
                return 0.0;
            }
            // Raises this turn as a percentage of players left, capped at 100, then bucketed into
            // an index from 0 to 10 for the per-street table.
            double num = PokerMath.Round((double)(__amountRaisedThisTurn * 100) / (double)__playersLeft);
            if (num > 100.0)
            {
                num = 100.0;
            }
            long num2 = PokerMath.RoundToLong(num / 10.0);
            double result = conf.GetNegRatingAlreadyRaised_State(__stateKind)[num2];
            // Calls of one bet unit or less ignore earlier raises.
            if (__blindAmountToCall <= 1)
            {
                return 0.0;
            }
            // The penalty scales with the call size and reaches full weight at 7 bet units.
            // Example: 3 units gives 300/7, about 42.9%.
            double num3 = __blindAmountToCall * 100 / 7.0;
            if (num3 > 100.0)
            {
                num3 = 100.0;
            }
            result = num3 * result / 100.0;
            return result;
        }

        private ProcessRankObject processRanking(List<InfoRO> __ranking_array)
        {
            // The first chance entry drives the feel and the last drives the possibility, so the
            // list must not be empty.
            PlayerFeelObject playerFeelObject = processRankingToFeel(__ranking_array[0]);
            int num = processRankingToPossibility(__ranking_array[__ranking_array.Count - 1]);
            int num2 = processRankingToPossibility(__ranking_array[__ranking_array.Count - 1], _other: true);
            // Own possibility is lowered by 1 or 2 when others look stronger, and raised by 1 when
            // own is more than 3 categories ahead.
            int num3 = num - num2;
            if (num3 < -3)
            {
                num -= 2;
            }
            else if (num3 < -1)
            {
                num--;
            }
            else if (num3 > 3)
            {
                num++;
            }
            return new ProcessRankObject(playerFeelObject, num);
        }

        private PlayerFeelObject processRankingToFeel(InfoRO __rankingObj)
        {
            double ownRanking = __rankingObj.ownRanking;
            double otherRanking = __rankingObj.otherRanking;
            double otherHigh = __rankingObj.otherHigh;
            // Win feel is 100 minus the others' high value as a percentage of their ranking.
            // Example: high 20 of ranking 80 gives 75.
            double num = 100.0 - otherHigh * 100.0 / otherRanking;
            // Both ratios are 0 when the bot's own ranking is 0.
            double num2 = ((ownRanking != 0.0) ? (otherRanking * 100.0 / ownRanking) : 0.0);
            double num3 = ((ownRanking != 0.0) ? (ownRanking * 100.0 / otherRanking) : 0.0);
            double oppDiff = ownRanking - otherRanking;
            return new PlayerFeelObject
            {
                winFeelPerc = num,
                otherChanceFeelPerc = num2,
                oppDiff = oppDiff,
                oppDiffPerc = num3
            };
        }

        private int processWinFeel(double __winFeel, string __stateKind)
        {
            if (__stateKind == "" || __stateKind == "winner")
            {
                return 0;
            }
            double[] array = __stateKind switch
            {
                "preflop" => conf.rank_preflop.ranking_feel_array,
                "flop" => conf.rank_flop.ranking_feel_array,
                "turn" => conf.rank_turn.ranking_feel_array,
                "river" => conf.rank_river.ranking_feel_array,
                _ => conf.rank_preflop.ranking_feel_array,
            };
            int num = array.Length;
            int result = 0;
            for (int i = 0; i < num; i++)
            {
                if (__winFeel <= array[i])
                {
                    break;
                }
                result = i;
            }
            return result;
        }

        private int processRankingToPossibility(InfoRO __rankingObj, bool _other = false)
        {
            double num = ((!_other) ? __rankingObj.ownRanking : __rankingObj.otherRanking);
            int[] rankingToPossibility_array = conf.rankingToPossibility_array;
            int num2 = rankingToPossibility_array.Length;
            int result = 0;
            for (int i = 0; i < num2; i++)
            {
                if (num <= (double)rankingToPossibility_array[i])
                {
                    break;
                }
                result = i;
            }
            return result;
        }

        private int combineFeelAndPossibility(int __feelCat, int __possCat, string __stateKind)
        {
            int[] feelAndPosObj = null;
            if (__stateKind == "" || __stateKind == "winner")
            {
                return 0;
            }
            feelAndPosObj = conf.GetFeelAndPosArray_State(__stateKind);
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            if (feelAndPosObj != null)
            {
                num3 = feelAndPosObj[0];
            }
            num += num3;
            num2 += num3 * __feelCat;
            num3 = 0;
            if (feelAndPosObj != null)
            {
                num3 = feelAndPosObj[1];
            }
            num += num3;
            num2 += num3 * __possCat;
            // Ceiling of the weighted mean of the feel and possibility categories, using the
            // per-street weights. It also stores the result in cat.
            return cat = PokerMath.CeilToInt((double)num2 / (double)num);
        }

        private bool decideToCall(GeneralInfoObject __infoObj, string __stateKind)
        {
            if (__infoObj == null || conf == null || __stateKind == "" || __stateKind == "winner")
            {
                return false;
            }
            double num = 0.0;
            // When more than 90% of the bot's money is already in, it always calls.
            if ((double)(__infoObj.ownTotalRoundBet * 100) / (double)(__infoObj.ownTotalRoundBet + pokerPlayerInfo.Stack) > 90.0)
            {
                return true;
            }
            // With chips already in and less than a bet unit left, it always calls.
            if (__infoObj.ownTotalRoundBet > 0 && pokerPlayerInfo.Stack < __infoObj.bigBlindBet)
            {
                return true;
            }
            // The call limit moves with the call size. The influence share of callLimit is
            // subtracted by half and added back in proportion to BA/12. Example: callLimit 5 and
            // influence 40 give num 2. Then 0 units gives 4, 6 units gives 5 and 12 units gives 6.
            double num3 = __infoObj.blindAmountToCall * 100 / 12.0;
            num = (double)conf.callLimitInfluence * conf.callLimit / 100.0;
            double num4 = num3 * num / 100.0;
            double num5 = conf.callLimit - num / 2.0 + num4;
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
                // Players acting before the bot raise the limit multiplicatively. The increase is
                // scaled by how many have called relative to the street's "called" count and by
                // the call size relative to its "ba", each capped at 100%.
                num3 = __infoObj.playersAmountBeforeMe * 100.0 / playerToManyCalledObject.called;
                if (num3 > 100.0)
                {
                    num3 = 100.0;
                }
                double num6 = num3 * playerToManyCalledObject.infl / 100.0;
                double num7 = __infoObj.blindAmountToCall * 100 / playerToManyCalledObject.ba;
                if (num7 > 100.0)
                {
                    num7 = 100.0;
                }
                num6 = num7 * num6 / 100.0;
                num5 += num5 * num6;
            }
            // The limit is capped at 8 before the steamy reduction. It is then clamped to the
            // range 0–8 after the memory adjustment.
            if (num5 > 8.0)
            {
                num5 = 8.0;
            }
            if (__infoObj.steamyInflPerc > 0f)
            {
                // Steamy or tilt lowers the limit, so the bot calls more.
                double num8 = __infoObj.steamyInflPerc * conf.steamyObj.InflMax_call / 100.0;
                num5 -= num8;
            }
            if ((__infoObj.playersRaisedInTurn > 0 && __infoObj.blindAmountToCall > 1) || __stateKind == "preflop")
            {
                // Memory of the bot's own play applies only on raised pots with a call above one
                // unit, or preflop.
                MemoryInfo memoryInfo = pokerMemory.getMemoryInfo(pokerPlayerInfo.PlayerId, pokerGameData);
                if (memoryInfo != null)
                {
                    float num9 = memoryInfo.average;
                    float num10 = memoryInfo.averageAsked;
                    double num11;
                    if (__infoObj.playersRaisedInTurn > 0)
                    {
                        _ = conf.mem_reli;
                        num11 = conf.maxMem;
                    }
                    else
                    {
                        _ = conf.mem_reli_noRaise;
                        num11 = conf.maxMem_noRaise;
                    }
                    // Reliability grows with how often the bot has been asked, relative to
                    // conf.mem_reli, capped at 100%.
                    double num12 = (double)(num10 * 100f) / conf.mem_reli;
                    if (num12 > 100.0)
                    {
                        num12 = 100.0;
                    }
                    double num13 = num12 * num11 / 100.0;
                    // An average below 20 lowers the limit by up to the full memory weight at a
                    // gap of 30. Above 20, it raises the limit at half weight, and only when
                    // someone has raised.
                    double num14 = Math.Round((double)(20f - num9));
                    if (num14 > 0.0)
                    {
                        double num15 = num14 * 100.0 / 30.0;
                        if (num15 > 100.0)
                        {
                            num15 = 100.0;
                        }
                        double num16 = num15 * num13 / 100.0;
                        num5 -= num16;
                    }
                    else if (__infoObj.playersRaisedInTurn > 0)
                    {
                        num14 *= -1.0;
                        num13 /= 2.0;
                        double num15 = num14 * 100.0 / 30.0;
                        if (num15 > 100.0)
                        {
                            num15 = 100.0;
                        }
                        double num16 = num15 * num13 / 100.0;
                        num5 += num16;
                    }
                }
            }
            if (num5 > 8.0)
            {
                num5 = 8.0;
            }
            else if (num5 < 0.0)
            {
                num5 = 0.0;
            }
            // The call ranking is the weighted balance, reduced by raise pressure scaled from the
            // inverted raise ranking, and floored at 0.
            double num17 = decideBalanceAverage(__infoObj, conf.decideConf["decision_balance_" + __stateKind + "_obj"], "toCall");
            if (__infoObj.ranking_alreadyRaised > 0.0)
            {
                double num18 = decideBalanceAverage(__infoObj, conf.decideConf["decision_balance__raise_" + __stateKind + "_obj"], "toRaise");
                double num19 = (10.0 - num18) * (__infoObj.ranking_alreadyRaised / 100.0);
                num17 -= num19;
                if (num17 < 0.0)
                {
                    num17 = 0.0;
                }
            }
            checkNervousChanges(__infoObj, num17, num5);
            // The bot calls when the ranking reaches the limit. Otherwise it may still make a
            // bluff call.
            if (num17 >= num5)
            {
                return true;
            }
            if (decideToBluffCall(__infoObj, __stateKind, num17))
            {
                return true;
            }
            return false;
        }

        private bool decideToBluffCall(GeneralInfoObject __infoObj, string __stateKind, double __toCallRanking)
        {
            if (__stateKind == "" || __stateKind == "winner")
            {
                return false;
            }
            // No bluff call when little is invested and the call is at least three times the bot's
            // own bet.
            if (__infoObj.investPerc < 110f && __infoObj.percToCall >= 300f)
            {
                return false;
            }
            // A call ranking below 3.5 never bluff-calls.
            if (__toCallRanking < 3.5)
            {
                return false;
            }
            double num = conf.bluffCallLimit;
            if (__infoObj.playersStillPlaying > 3)
            {
                // Each player beyond three raises the threshold by 1/12 of the base.
                num += num / 12.0 * (double)(__infoObj.playersStillPlaying - 3);
            }
            if (__infoObj.investPerc >= 140f)
            {
                double num2 = 1.7;
                double num3 = (double)__infoObj.percToCall * 100.0 / 350.0;
                num += num3 * num2 / 100.0;
            }
            // Calls of at most 20% of the stack lower the threshold by up to 1.4. Example: 10%
            // gives 50% of 1.4, which is 0.7.
            long num4 = PokerMath.RoundToLong((double)__infoObj.toCall * 100.0 / (double)pokerPlayerInfo.Stack);
            if (num4 <= 20)
            {
                double num5 = 1.4;
                double num6 = 100.0 - (double)num4 * 100.0 / 20.0;
                num -= num6 * num5 / 100.0;
            }
            // The bot bluff-calls when cat is above the threshold, or on the river when possCat is
            // above 6.
            if ((double)cat <= num)
            {
                if (__stateKind != "river" || (double)possCat <= 6.0)
                {
                    return false;
                }
            }
            return true;
        }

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
            // The raise ranking is reduced by the slow-play amount, floored at 0, and stored
            // before the repeat-raise and steamy adjustments. getRaiseAmount uses that stored
            // value.
            double num = decideBalanceAverage(__infoObj, conf.decideConf["decision_balance__raise_" + __stateKind + "_obj"], "toRaise");
            double num2 = conf.decideConf["decision_balance__raise_" + __stateKind + "_obj"]["decideToRaiseAim"];
            num2 *= conf.raiseModifier;
            double num3 = calculateSlowPlay(num, num2, __stateKind, __infoObj);
            num -= num3;
            if (num <= 0.0)
            {
                num = 0.0;
            }
            __infoObj.decideToRaiseRanking = num;
            int num4 = __infoObj.raisedThisTurn;
            if (num4 > 1)
            {
                double num5 = num * ((double)num4 / 10.0);
                num -= num5;
                if (num < 0.0)
                {
                    num = 0.0;
                }
            }
            if (__infoObj.steamyInflPerc > 0f)
            {
                num += (double)__infoObj.steamyInflPerc * conf.steamyObj.InflMax_raise / 100.0;
            }
            // The final ranking is kept as the base for the bluff-raise decision.
            __infoObj.raiseRankingBase = num;
            if (num >= num2)
            {
                return true;
            }
            return false;
        }

        private int getRaiseAmount(GeneralInfoObject __infoObj, string __stateKind)
        {
            if (__stateKind == "" || __stateKind == "winner")
            {
                return 0;
            }
            // The rounded ranking indexes the per-street min and max tables, so it must stay
            // within their length.
            long index = PokerMath.RoundToLong(__infoObj.decideToRaiseRanking);
            double num = conf.GetRaiseAmountMin_preflop_array(__stateKind)[index];
            double num2 = conf.GetRaiseAmountMax_preflop_array(__stateKind)[index] - num;
            double num3 = PokerMath.RandomDouble(0.0, num2);
            // A random point between min and max, in bet units, rounded to 10 chips. Example: 2.5
            // units at a bet unit of 40 gives 100.
            double num4 = PokerMath.Round((num + num3) * (double)__infoObj.bigBlindBet / 10.0) * 10.0;
            // Higher levels scale the amount by up to 1.4. Example: level 5 gives negLevelPerc 50
            // and a factor of 1.2, so 100 becomes 120.
            num4 = PokerMath.Round(num4 * (1.0 + (double)(100 - negLevelPerc) * 0.4 / 100.0));
            if (num4 <= 0.0)
            {
                num4 = 0.0;
            }
            return (int)num4;
        }

        private long decideToBluffRaise(GeneralInfoObject __infoObj, string __stateKind, double _raiseRanking)
        {
            if (__stateKind == "" || __stateKind == "winner")
            {
                return 0L;
            }
            long result = 0L;
            double num = 0.0;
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
            if (chanceCat >= 7 && otherChanceFeel > 150.0 && turnObj.playersRaised == 0)
            {
                playerAction.bluff = "probe";
                num = 1.0;
            }
            else if ((double)chanceCat >= 6.4 && otherChanceFeel < 140.0 && (double)PokerMath.CeilToInt(PokerMath.RandomDouble(10.0)) < conf.bluffConfig.smallScareMax)
            {
                playerAction.bluff = "probe";
                num = 2.0;
            }
            else if (oppDiff < 0.0 && chanceCat >= 5 && otherChanceFeel < 160.0 && playerAction.bluff != "badFuture" && PokerMath.CeilToInt(PokerMath.RandomDouble(5.0)) > 2)
            {
                playerAction.bluff = "badFuture";
                // Being further behind (oppDiff of -8 or less) gives a larger bluff strength, from
                // 3 to 6 instead of 1 to 3.
                num = ((!(oppDiff > -8.0)) ? (3.0 + PokerMath.Round(PokerMath.RandomDouble(3.0))) : (1.0 + PokerMath.Round(PokerMath.RandomDouble(2.0))));
            }
            else if (possCat > 8 && chanceCat <= 6)
            {
                playerAction.bluff = "goodFuture";
                num = 2.0 + PokerMath.Round(PokerMath.RandomDouble(2.0));
            }
            else if (turnObj.playersRaised == 0 && cat >= 5 && (double)__infoObj.playersAmount_aHead <= -1.0 + (double)PokerMath.CeilToInt(PokerMath.RandomDouble(3.0)))
            {
                if (PokerMath.Round(PokerMath.RandomDouble(10.0)) <= conf.bluffConfig.stealMax)
                {
                    playerAction.bluff = "steal";
                    num = 1.0 + PokerMath.Round(PokerMath.RandomDouble(3.0));
                }
                else if (__infoObj.investPerc >= 240f)
                {
                    playerAction.bluff = "steal";
                    num = 2.0 + PokerMath.Round(PokerMath.RandomDouble(3.0));
                }
            }
            else if (turnObj.playersRaised == 0 && cat >= 3 && (double)__infoObj.playersAmount_aHead < 2.0 && (double)PokerMath.CeilToInt(PokerMath.RandomDouble(10.0)) < conf.bluffConfig.riskyStealMax)
            {
                playerAction.bluff = "steal";
                num = 1.0 + PokerMath.Round(PokerMath.RandomDouble(1.0));
            }
            else if (oppDiffPerc > 44.0 && otherChanceFeel < 500.0 && otherChanceFeel >= 180.0 && turnObj.playersRaised < 2)
            {
                double num2 = PokerMath.Round(PokerMath.RandomDouble(10.0));
                double num3 = conf.bluffConfig.fakeMax;
                // Steamy adds 1 to the fake-bluff cap, and tilt adds another 1.
                if (__infoObj.steamyInflPerc >= 80f)
                {
                    num3 += 1.0;
                }
                if (__infoObj.steamyInflPerc == 100f)
                {
                    num3 += 1.0;
                }
                if (num2 <= num3)
                {
                    playerAction.bluff = "faking higher card";
                    num = 2.0 + PokerMath.Round(PokerMath.RandomDouble(4.0));
                }
            }
            // A weak raise ranking or more than two players acting after the bot each lower the
            // bluff strength by 1, floored at 0.
            if (_raiseRanking < 2.0)
            {
                num -= 1.0;
                if (num < 0.0)
                {
                    num = 0.0;
                }
            }
            if ((double)__infoObj.playersAmount_aHead > 2.0)
            {
                num -= 1.0;
                if (num < 0.0)
                {
                    num = 0.0;
                }
            }
            if (num > 0.0)
            {
                result = getBluffRaiseAmount(__infoObj, __stateKind, num);
            }
            return result;
        }

        private long getBluffRaiseAmount(GeneralInfoObject __infoObj, string __stateKind, double __bluffRanking)
        {
            if (__stateKind == "" || __stateKind == "winner")
            {
                return 0L;
            }
            long index = PokerMath.RoundToLong(__bluffRanking);
            double num = conf.bluffConfig.raiseMin[__stateKind][index] * conf.bluffRaiseModifier;
            double num2 = PokerMath.RandomDouble(conf.bluffConfig.raiseMax[__stateKind][index] * conf.bluffRaiseModifier - num);
            // The bluff strength indexes per-street tables in bet units. The amount is a random
            // point between min and max, times the bet unit.
            long num3 = PokerMath.RoundToLong((num + num2) * (double)__infoObj.bigBlindBet);
            if (num3 <= 0)
            {
                num3 = 0L;
            }
            return num3;
        }

        private double decideBalanceAverage(GeneralInfoObject __infoObj, DecideBalanceObject __balanceObj, string __debugName)
        {
            // The swing allowed around cat is 5 at cat 0 and shrinks to 0 at cat 10. At a swing of
            // 0 or less, the method returns 10.
            double num = (double)((10 - cat) * 5) / 10.0;
            if (num <= 0.0)
            {
                return 10.0;
            }
            double num2 = 0.0;
            double num3 = 0.0;
            foreach (KeyValuePair<string, double> item in __balanceObj)
            {
                double value = __infoObj.GetValue(item.Key);
                double value2 = item.Value;
                num3 += value * value2;
                num2 += value2;
            }
            if (num2 == 0.0)
            {
                // With all weights at zero, the result is cat itself.
                return cat;
            }
            // The weighted mean, on a 0–10 scale, is turned into a shift from -swing/2 to
            // +swing/2. Example: cat 4 gives a swing of 3, and a mean of 6 gives -1.5 + 1.8 = 0.3,
            // so the result is 4.3. A mean of 5 leaves cat unchanged.
            double num4 = num3 / num2 * 100.0 / 10.0;
            double num5 = -1.0 * (num / 2.0) + num4 * num / 100.0;
            num5 = PokerMath.Round(num5 * 100.0) / 100.0;
            double num6 = (double)cat + num5;
            if (num6 < 0.0)
            {
                num6 = 0.0;
            }
            return num6;
        }

        private long calculateSlowPlay(double __raiseRanking, double __aim, string __state, GeneralInfoObject __infoObj)
        {
            if (__state == "" || __state == "winner")
            {
                return 0L;
            }
            // Below a raise ranking of 6, slow play needs cat at least 6, winFeel at least
            // otherChanceFeel, possCat at least 5 and oppDiffPerc at least 100.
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
            long num = 2L;
            int num2 = conf.slowPlayRandomMin;
            // On the river the base is 0 and the random range is larger. When last to act, the bot
            // never slow-plays.
            if (__state == "river")
            {
                num = 0L;
                num2 = conf.slowPlayRandomMax;
                if (__infoObj.playersAmount_aHead == 0)
                {
                    return 0L;
                }
            }
            // The value returned is subtracted from the raise ranking. Any non-zero value marks
            // the action as slow play, which then blocks bluff raises.
            num += PokerMath.RoundToLong(PokerMath.RandomDouble(num2));
            if (num == 0)
            {
                return 0L;
            }
            playerAction.slowPlay = true;
            return num;
        }

        public void addSteamy(bool __badBeat = false, bool _closedCards = false, bool defaultLose = false, string _reason = "")
        {
            long num = ((_relevantBet >= pokerGameData.bigBlindAmount) ? _relevantBet : pokerGameData.bigBlindAmount);
            // The loss is measured in bet units of the bot's total bet.
            long num2 = PokerMath.RoundToLong((double)pokerPlayerInfo.TotalBet / (double)num);
            double num3 = (__badBeat ? conf.steamyObj.maxBaBadBeat : conf.steamyObj.maxBa);
            // The increase step is scaled by the bet units relative to maxBa (or maxBaBadBeat) and
            // divided by stepDevider. A result of 0 still gives a minimum of 0.5.
            double num4 = PokerMath.RoundToLong(num2 * 100 / num3 / conf.steamyObj.stepDevider);
            if (num4 == 0.0)
            {
                num4 = 0.5;
            }
            double num5 = 0.0;
            if (__badBeat)
            {
                num5 = num4 * conf.steamyObj.stepBadBeat;
            }
            else if (_closedCards)
            {
                num5 = num4 * conf.steamyObj.stepClosed;
            }
            else
            {
                num5 = num4 * conf.steamyObj.step;
            }
            // Ordinary losses under 10 are boosted by 1.6. Default losses are cut to 40% and
            // capped at 13.
            if (!defaultLose)
            {
                if (num5 < 10.0)
                {
                    num5 = PokerMath.Round(num5 * 1.6);
                }
            }
            else
            {
                num5 = PokerMath.Round(num5 * 0.4);
                if (num5 > 13.0)
                {
                    num5 = 13.0;
                }
            }
            // altIrritation keeps only the latest increase, which didBigIrritationIncrease
            // compares with 10. Irritation is capped at 100.
            playerBehavior.irritation += num5;
            playerBehavior.altIrritation = num5;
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

        public bool isSteamy()
        {
            return playerBehavior.irritation >= conf.steamyObj.steamyLevel;
        }

        public bool didBigIrritationIncrease()
        {
            return playerBehavior.altIrritation >= 10.0;
        }

        public void reduceSteamy(bool __goodCall = false, string _reason = "")
        {
            double num = 0.0;
            if (playerBehavior.irritation == 0.0)
            {
                return;
            }
            if (__goodCall)
            {
                // A good call reduces irritation by reductionGoodCall per bet unit invested, up to
                // 3 units. Zero units gives no reduction.
                long num2 = ((_relevantBet >= pokerGameData.bigBlindAmount) ? _relevantBet : pokerGameData.bigBlindAmount);
                long val = PokerMath.RoundToLong((double)pokerPlayerInfo.TotalBet / (double)num2);
                if (val == 0)
                {
                    return;
                }
                if (val > 3)
                {
                    val = 3L;
                }
                num = conf.steamyObj.reductionGoodCall * (double)val;
            }
            else
            {
                num = conf.steamyObj.reduction;
            }
            // Above the steamy level, the reduction is scaled by reductionRatioWhenSteamed.
            // Irritation is floored at 0.
            if (playerBehavior.irritation > conf.steamyObj.steamyLevel)
            {
                num *= conf.steamyObj.reductionRatioWhenSteamed;
            }
            playerBehavior.irritation -= num;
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
