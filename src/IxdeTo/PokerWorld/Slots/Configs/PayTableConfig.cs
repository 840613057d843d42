using System.Collections.Generic;

namespace IxdeTo.PokerWorld.Slots.Configs
{
    /// <summary>
    /// A slot pay-table configuration
    /// </summary>
    public class PayTableConfig
    {
        /// <summary>
        /// A collection of configs for each symbol of the pay table
        /// </summary>
        public List<PayTableSymbolConfig> payTablesConfigs = new List<PayTableSymbolConfig>();
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="payTables">JSON configs</param>
        public PayTableConfig(JSONObject payTables)
        {
            // Entries keep the order of the JSON list; duplicate symbols are all added, but
            // lookups only ever reach the first one.
            for (int i = 0; i < payTables.list.Count; i++)
            {
                payTablesConfigs.Add(new PayTableSymbolConfig(payTables.list[i]));
            }
        }

        /// <summary>
        /// Returns the payout for the specified symbol for the specified line count
        /// </summary>
        /// <param name="symbol">Symbol to check the payout</param>
        /// <param name="lineCount">Minimum line count have to be matched to count the payout</param>
        /// <returns>Payout of the specified symbol for the specified line count</returns>
        public int GetPayoutBySymbolAndLineCount(int symbol, int lineCount)
        {
            foreach (PayTableSymbolConfig payTableConfig in payTablesConfigs)
            {
                if (payTableConfig.symbol == symbol)
                {
                    // Payouts are indexed from one line, so lineCount 3 reads payouts[2]. A
                    // lineCount of zero or beyond the list length throws.
                    return payTableConfig.payouts[lineCount - 1];
                }
            }

            // A symbol missing from the table pays nothing instead of failing.
            return 0;
        }

        /// <summary>
        /// Converts the pay table configurations to a readable string
        /// </summary>
        /// <returns>The converted string</returns>
        public string GetPayTableDebugString()
        {
            // Each symbol gets its own line, ending with a newline; an empty table gives an empty
            // string.
            string text = "";

            for (int i = 0; i < payTablesConfigs.Count; i++)
            {
                text += payTablesConfigs[i].GetPayTableSymbolDebugString() + "\n";
            }

            return text;
        }
    }
}
