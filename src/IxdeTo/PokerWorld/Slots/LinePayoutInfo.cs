namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// Payout information for a matched line
    /// </summary>
    public class LinePayoutInfo
    {
        /// <summary>
        /// The matched line index
        /// </summary>
        public int lineIndex;
        /// <summary>
        /// The amount of symbols, which matched on this line
        /// </summary>
        public int lineLength;
        /// <summary>
        /// Payout amount in chips, for this line
        /// </summary>
        public long winAmount;
        /// <summary>
        /// Can particles be spawned in this line
        /// </summary>
        public bool canSpawnParticles = true;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lineIndex">The index of the line</param>
        /// <param name="lineLength">The amount of symbols, which matched on this line</param>
        /// <param name="winAmount">Payout amount in chips, for this line</param>
        public LinePayoutInfo(int lineIndex, int lineLength, long winAmount)
        {
            // lineLength is the match count that pay-table lookups use as lineCount.
            this.lineIndex = lineIndex;
            this.lineLength = lineLength;
            // winAmount is already in chips, not a multiplier.
            this.winAmount = winAmount;
        }
    }
}
