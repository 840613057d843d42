using System.Collections.Generic;

namespace IxdeTo.PokerWorld.Slots.Configs
{
    /// <summary>
    /// A slot pay-table configuration
    /// </summary>
    public class PayTableSymbolConfig
    {
        /// <summary>
        /// The symbol index this config belongs to
        /// </summary>
        public int symbol;
        /// <summary>
        /// A collection of possible payouts for this symbol
        /// </summary>
        public List<int> payouts;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data">JSON data for construction</param>
        public PayTableSymbolConfig(JSONObject data)
        {
            payouts = new List<int>();
            
            // Both "symbol" and "payouts" must exist, or GetField gives nothing to read. Numbers
            // are cut toward zero to int.
            symbol = (int) data.GetField("symbol").n;
            
            List<JSONObject> payoutData = data.GetField("payouts").list;
            
            for (int i = 0; i < payoutData.Count; i++)
            {
                // The list order here is what the payout lookups depend on: index 0 is one
                // matching symbol.
                payouts.Add((int) payoutData[i].n);
            }
        }

        /// <summary>
        /// Converts the pay table symbol configurations to a readable string for debugging purposes
        /// </summary>
        /// <returns>The converted string</returns>
        public string GetPayTableSymbolDebugString()
        {
            return "Symbol index: " + symbol + " | Payouts: " + string.Join(", ", payouts);
        }
    }
}
