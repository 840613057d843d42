/*
 * Runs one slot spin from start to finish. It loads the three saved reel positions and moves each
 * reel back by a random amount. It then saves the new positions, reads three visible symbols per
 * reel and scores every configured payline into per-line payouts and win lengths. Reel positions
 * are persisted under one save key. Because of that, they carry over between spins and between
 * Calculator instances, and a missing save starts every reel at zero.
 */
using System.Collections.Generic;
using UnityEngine;
using IxdeTo.PokerWorld.Slots.Configs;
using IxdeTo.PokerWorld.Slots.Utils;
using IxdeTo.PokerWorld.Slots.Responses;

namespace IxdeTo.PokerWorld.Slots.Calculations
{
    public class Calculator
    {
        private Config m_Config;
        private readonly string m_CurrentReelIndexesSaveKey = "CURRENT_REEL_INDEXES";

        public Calculator()
        {
            // Reads the shared config once, so the controller's config must already exist when a
            // Calculator is created.
            m_Config = Controller.Instance.Config;
        }

        //Slots
        public InitResponseModel InitializeSpinForUser(long balance, int freeSpins = 0)
        {
            return new InitResponseModel(
                this.GetCurrentReelIndexes(),
                this.m_Config.GetBetOptionsFromBalance(balance), freeSpins);
        }

        public SpinResponseModel DoSpinForUser(bool freeSpin, long userBet, bool autoSpin = false)
        {
            if (freeSpin)
            {
                // A free spin ignores the passed bet and scores the lines against the free spin
                // value instead.
                userBet = SlotsManager.Instance.GetFreeSpinValue;
            }

            var reelIndexes = this.GetCurrentReelIndexes();

            //...Get a prepared amount of ReelValues
            int[] reelIncrements = GetSpinStepsList(3);

            //...Adding these Reel Increments to the current Reel Values - respecting the reels length
            int[] newReelIndexes = IncrementReelIndexesWithRandomValues(reelIndexes, reelIncrements);
            // Positions are saved before scoring, so the next spin starts from where this one
            // stopped even if scoring throws.
            this.SetCurrentReelIndexes(newReelIndexes);

            //...Translating the reel indexes into actual slotValues - wildCard (-1) is possible
            List<List<int>> currentSlotValues = GetSlotValueGridFromReelIndexes(newReelIndexes);

            //...Do Payline-Check based on slotValues and payline settings
            PaylinesResultModel paylinesResult = this.CheckPaylines(currentSlotValues, userBet);

            //...Create payout values for current result
            long totalWinAmount = 0;
            // There is one payout per payline, including zero payouts for losing lines, so the
            // total is the plain sum.
            for (int i = 0; i < paylinesResult.payouts.Count; i++)
            {
                totalWinAmount += paylinesResult.payouts[i];
            }

            return new SpinResponseModel(
                reelIncrements, newReelIndexes,
                paylinesResult.payouts, paylinesResult.winLengths,
                userBet, totalWinAmount, freeSpin, autoSpin
            );
        }

        /// <summary>
        /// Each step is in the range minus (reel length minus one) to zero, because Random.Range
        /// with ints excludes its upper bound. For example, a 20-symbol reel gives a step between
        /// -19 and 0. Reel i uses the length of reel config i.
        /// </summary>
        private int[] GetSpinStepsList(int steps)
        {
            int[] increments = new int[steps];
            for (int i = 0; i < steps; i++)
            {
                increments[i] = -Random.Range(0, m_Config.GetReelConfig(i).GetReelLength());
            }

            return increments;
        }

        /// <summary>
        /// Changes the passed array in place and returns that same array. Each index is combined
        /// with its step through MathUtils.Repeat, bounded by that reel's length.
        /// </summary>
        private int[] IncrementReelIndexesWithRandomValues(int[] reelIndexes, int[] reelIncrementSteps)
        {
            for (int i = 0; i < reelIndexes.Length; i++)
            {
                reelIndexes[i] = MathUtils.Repeat(reelIndexes[i], reelIncrementSteps[i], m_Config.GetReelConfig(i).GetReelLength());
            }

            return reelIndexes;
        }

        /// <summary>
        /// Builds the grid as [reel][row] with three rows per reel. The rows read the positions at
        /// offsets -2, -1 and 0 from the reel index, in that order, so the row at index 2 is the
        /// symbol at the reel index itself.
        /// </summary>
        private List<List<int>> GetSlotValueGridFromReelIndexes(int[] reelIndexes)
        {
            List<List<int>> slotValueGrid = new List<List<int>>();
            for (int i = 0; i < reelIndexes.Length; i++)
            {
                ReelConfig currentReel = m_Config.GetReelConfig(i);

                List<int> currentLane = new List<int>();
                for (int j = 2; j >= 0; j--)
                {
                    int reelIndex = MathUtils.Repeat(reelIndexes[i], -j, currentReel.GetReelLength());
                    currentLane.Add(currentReel.GetValueByIndex(reelIndex));
                }

                slotValueGrid.Add(currentLane);
            }

            return slotValueGrid;
        }

        /// <summary>
        /// Checks the paylines in config order, so payouts[i] and winLengths[i] both belong to
        /// payline i.
        /// </summary>
        private PaylinesResultModel CheckPaylines(List<List<int>> currentSlotValues, long userBet)
        {
            var result = new PaylinesResultModel();
            result.payouts = new List<long>();
            result.winLengths = new List<int>();

            //...Check for all winning Paylines
            List<PaylineConfig> paylines = m_Config.GetPaylineConfigs();
            for (int i = 0; i < paylines.Count; i++)
            {
                this.CheckPayline(paylines[i], currentSlotValues, result.payouts, result.winLengths, userBet);
            }

            return result;
        }

        /// <summary>
        /// Walks the payline's reels from left to right. A line grows only while each reel has
        /// exactly one marked cell and that cell holds the same symbol as the previous reel. For
        /// example, marked symbols 4, 4, 7 give a win length of 2 for symbol 4.
        /// </summary>
        private void CheckPayline(PaylineConfig paylineConfig, List<List<int>> currentSlotValues, List<long> payouts, List<int> winLengths, long userBet)
        {
            List<List<bool>> pattern = paylineConfig.payline;

            List<int> currentPaylineSlotValues = new List<int>();

            //Check from left to right
            bool breakFlag = false;

            for (int i = 0; i < pattern.Count; i++)
            {
                if (breakFlag)
                {
                    break;
                }

                List<bool> criteriaList = pattern[i];

                for (int j = 0; j < criteriaList.Count; j++)
                {
                    //did you find a payline criteria in the slotValueGrid?
                    if (criteriaList[j])
                    {
                        //initialize first symbol anyway
                        if (i == 0 && currentPaylineSlotValues.Count <= 0)
                        {
                            // The first marked cell on reel 0 sets the symbol the rest of the line
                            // must match.
                            currentPaylineSlotValues.Add(currentSlotValues[i][j]);
                        }
                        else
                        {
                            //break if currentLength and index of payline-like value is not equal or if the values do not matter
                            if (!(currentPaylineSlotValues.Count > 0 &&
                                currentPaylineSlotValues.Count == i &&
                                (currentPaylineSlotValues[i - 1] == currentSlotValues[i][j])))
                            {
                                // A second marked cell on the same reel also ends the line,
                                // because the count is then already i + 1 rather than i.
                                breakFlag = true;
                                break;
                            }

                            currentPaylineSlotValues.Add(currentSlotValues[i][j]);
                        }
                    }
                }
            }

            //Save winLength and payout for this line
            winLengths.Add(currentPaylineSlotValues.Count);

            //CalculatePayout down here with the PayTable and currentPaylineSlotValues
            long payout = this.CalculatePayoutForLineAndSymbol(currentPaylineSlotValues, userBet / m_Config.GetPaylineConfigs().Count);
            // The bet is split evenly over all paylines with integer division. For example, a bet
            // of 100 over 20 lines pays each line from a stake of 5.
            payouts.Add(payout);
        }

        private long CalculatePayoutForLineAndSymbol(List<int> paylineSlotValues, long userBet)
        {
            // Looks up the pay-table value for the line's first symbol and its length, and
            // multiplies it by the per-line stake.
            return m_Config.GetPayTableConfig().GetPayoutBySymbolAndLineCount(paylineSlotValues[0], paylineSlotValues.Count) * userBet;
        }

        private int[] GetCurrentReelIndexes()
        {
            // An empty or missing save string means no spin has been stored yet.
            if (!string.IsNullOrEmpty(SaveAndLoadProxy.Instance.Load(this.m_CurrentReelIndexesSaveKey)))
            {
                ReelIndexesSaveData saveData = new ReelIndexesSaveData();
                saveData.reelIndexes = JsonUtility.FromJson<ReelIndexesSaveData>(
                    SaveAndLoadProxy.Instance.Load(this.m_CurrentReelIndexesSaveKey)).reelIndexes;

                return saveData.reelIndexes;
            }

            // With no save, all three reels start at index 0.
            return new int[3];
        }

        private void SetCurrentReelIndexes(int[] reelIndexes)
        {
            var saveData = new ReelIndexesSaveData(reelIndexes);
            SaveAndLoadProxy.Instance.Save(this.m_CurrentReelIndexesSaveKey, JsonUtility.ToJson(saveData));
        }
    }
}
