/*
 * Holds a payline result as a list of payouts, a list of win lengths and a total payout. The full
 * constructor stores the caller's lists by reference, and the empty one leaves both lists null.
 */
using System.Collections.Generic;

namespace IxdeTo.PokerWorld.Slots.Responses
{
    public class PaylinesResultModel
    {
        public List<long> payouts;
        public List<int> winLengths;
        public long totalPayout;

        public PaylinesResultModel() { }
        public PaylinesResultModel(List<long> payouts, List<int> winLengths, long totalPayout)
        {
            this.payouts = payouts;
            this.winLengths = winLengths;
            this.totalPayout = totalPayout;
        }
    }
}
