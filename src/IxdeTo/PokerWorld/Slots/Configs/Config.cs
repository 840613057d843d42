/*
 * Builds the slot settings from a JSON text asset in one pass in the constructor: paylines, reel
 * strips, the pay table, bet tiers and the time between free spins. Each section is optional. A
 * missing section leaves its list empty, the pay table null or the time at 0. The getters hand out
 * the same list instances the config holds, so callers share and can change them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerWorld.Slots.Configs
{
    public class Config
    {
        private PayTableConfig m_PayTableConfig;

        private int m_TimeBetweenFreeSpins;

        private List<PaylineConfig> m_PaylineConfigs = new List<PaylineConfig>();
        private List<ReelConfig> m_ReelConfigs = new List<ReelConfig>();
        private List<BetConfig> m_betConfigs = new List<BetConfig>();

        private JSONObject m_ConfigData;

        public Config(TextAsset file)
        {
            // Parses the whole asset's text once, and ParseData then fills all the fields from
            // that result.
            m_ConfigData = JSONObject.Create(file.text);

            this.ParseData(m_ConfigData);
        }
        private void ParseData(JSONObject config)
        {
            if (config.HasField("paylineConfigs"))
            {
                // Each payline entry is a nested array of booleans, which PaylineConfig turns into
                // a list of lists.
                List<JSONObject> dataPaylines = config["paylineConfigs"].list;
                for (int i = 0; i < dataPaylines.Count; i++)
                {
                    m_PaylineConfigs.Add(new PaylineConfig(dataPaylines[i]));
                }
            }

            if (config.HasField("reelConfigs"))
            {
                // Each reel entry is a flat array of numbers that becomes one reel strip. The list
                // order matters, because spins use reel config i for reel i.
                List<JSONObject> dataReels = config["reelConfigs"].list;
                for (int i = 0; i < dataReels.Count; i++)
                {
                    m_ReelConfigs.Add(new ReelConfig(dataReels[i]));
                }
            }

            if (config.HasField("payTable"))
            {
                var dataPayTable = config["payTable"];
                m_PayTableConfig = new PayTableConfig(dataPayTable);
            }

            if (config.HasField("betConfig"))
            {
                var dataBet = config["betConfig"].list;
                for (int i = 0; i < dataBet.Count; i++)
                {
                    m_betConfigs.Add(new BetConfig(dataBet[i]));
                }
            }

            if (config.HasField("timeBetweenFreeSpins"))
            {
                // JSON numbers are read as floating point and cast down to whole values.
                m_TimeBetweenFreeSpins = (int)config["timeBetweenFreeSpins"].n;
            }
        }

        public List<PaylineConfig> GetPaylineConfigs()
        {
            return m_PaylineConfigs;
        }

        public PayTableConfig GetPayTableConfig()
        {
            return m_PayTableConfig;
        }

        public ReelConfig GetReelConfig(int index)
        {
            // Uses the list indexer directly, so an index at or past the number of reels throws.
            return m_ReelConfigs[index];
        }

        public List<ReelConfig> GetReelConfigs()
        {
            return m_ReelConfigs;
        }

        public List<BetConfig> GetBetConfigs()
        {
            return m_betConfigs;
        }

        /// <summary>
        /// Walks from the last config to the first while the kept one's balanceRequired is above the
        /// balance, so it keeps the highest tier the balance meets, or the first config when it meets
        /// none. An empty list throws.
        /// </summary>
        public long[] GetBetOptionsFromBalance(long balance)
        {
            BetConfig chosenConfig = null;

            for (int i = m_betConfigs.Count - 1; i >= 0; i--)
            {
                var betConfig = m_betConfigs[i];
                if (chosenConfig == null)
                {
                    // The last tier is always taken first, so any non-empty list gives a result.
                    chosenConfig = betConfig;
                }
                else if (balance < chosenConfig.balanceRequired)
                {
                    chosenConfig = betConfig;
                }
            }

            return chosenConfig.bets;
        }

        public int GetTimeBetweenFreeSpins()
        {
            return m_TimeBetweenFreeSpins;
        }

        /// <summary>
        /// Returns true if any tier lists the exact value. The loop scans every tier and does not
        /// stop at the first match.
        /// </summary>
        public bool IsBetValid(long betValue)
        {
            bool valid = false;

            for (int i = m_betConfigs.Count - 1; i >= 0; i--)
            {
                var betConfig = m_betConfigs[i];
                for (int j = 0; j < betConfig.bets.Length; j++)
                {
                    if (betConfig.bets[j].Equals(betValue))
                    {
                        valid = true;
                    }
                }
            }

            return valid;
        }
    }

    /// <summary>
    /// One payline as a grid of flags. The outer list runs over reels from left to right and each
    /// inner list over rows, where true marks the cell the line passes through.
    /// </summary>
    public class PaylineConfig
    {
        public List<List<bool>> payline;

        public PaylineConfig(JSONObject paylinesMultiArray)
        {
            payline = new List<List<bool>>();
            for (int i = 0; i < paylinesMultiArray.list.Count; i++)
            {
                JSONObject subArray = paylinesMultiArray.list[i];

                payline.Add(new List<bool>());

                for (int j = 0; j < subArray.list.Count; j++)
                {
                    // Each flag is read with the JSON boolean accessor.
                    payline[i].Add(subArray.list[j].b);
                }
            }
        }

        /// <summary>
        /// Gives one text line per reel, with that reel's row flags separated by commas.
        /// </summary>
        public string GetPaylineDebugString()
        {
            var debugString = "";
            for (int i = 0; i < payline.Count; i++)
            {
                List<bool> subList = payline[i];
                List<string> subStrings = new List<string>();
                for (int j = 0; j < subList.Count; j++)
                {
                    subStrings.Add(subList[j].ToString());
                }
                debugString += (string.Join(", ", subStrings.ToArray()) + "\n");
            }

            return debugString;
        }
    }

    /// <summary>
    /// One reel strip of symbol values in spin order. Its length bounds both the random step and
    /// the index arithmetic in the calculator.
    /// </summary>
    public class ReelConfig
    {
        private List<int> m_Values = new List<int>();
        public ReelConfig(JSONObject reels)
        {
            for (int i = 0; i < reels.list.Count; i++)
            {
                // Symbol values are JSON numbers cast to int.
                m_Values.Add((int)reels.list[i].n);
            }
        }

        public List<int> GetReelValues()
        {
            return m_Values;
        }

        public int GetReelLength()
        {
            return m_Values.Count;
        }

        public int GetValueByIndex(int index)
        {
            return m_Values[index];
        }

        public string GetReelDebugString()
        {
            string[] valuesAsString = new string[m_Values.Count];
            for (int i = 0; i < m_Values.Count; i++)
            {
                valuesAsString[i] = m_Values[i].ToString();
            }

            return string.Join(", ", valuesAsString);
        }
    }

    /// <summary>
    /// One bet tier: the bet values offered and the balance needed to unlock them.
    /// </summary>
    public class BetConfig
    {
        public long[] bets { get; private set; }
        public long balanceRequired { get; private set; }

        public BetConfig(JSONObject data)
        {
            // Both fields are required. GetField returning nothing for a missing key would make
            // this line fail.
            balanceRequired = (long)data.GetField("balanceRequired").n;
            JSONObject betValues = data.GetField("betValues");

            bets = new long[betValues.list.Count];
            for (int i = 0; i < betValues.list.Count; i++)
            {
                long value = (long)betValues.list[i].n;
                bets[i] = value;
            }
        }

        public string GetBetDebugString()
        {
            string debugString = "Bets: ";
            string[] subStrings = new string[bets.Length];
            for (int i = 0; i < bets.Length; i++)
            {
                subStrings[i] = bets[i].ToString();
            }

            debugString += string.Join(", ", subStrings);

            debugString += " | Balance Required: " + balanceRequired;

            return debugString;
        }
    }
}
