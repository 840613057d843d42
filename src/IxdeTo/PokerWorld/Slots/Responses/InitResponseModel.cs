namespace IxdeTo.PokerWorld.Slots.Responses
{
    /// <summary>
    /// Model for the init response of the slot server
    /// </summary>
    public class InitResponseModel
    {
        /// <summary>
        /// An array of symbol indexes to be shown on reel stops
        /// </summary>
        public int[] slotIndexes;
        /// <summary>
        /// An array of available bets
        /// </summary>
        public long[] betOptions;
        /// <summary>
        /// Free spins available
        /// </summary>
        public int freeSpinsAvailable;
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="slotIndexes">An array of symbol indexes to be shown on reel stops</param>
        /// <param name="betOptions">An array of available bets</param>
        /// <param name="freeSpinsAvailable">Free spins available</param>
        public InitResponseModel(int[] slotIndexes, long[] betOptions, int freeSpinsAvailable)
        {
            // The arrays are stored as given, so later changes by the caller show up here too.
            this.slotIndexes = slotIndexes;
            this.betOptions = betOptions;
            // Free spins are kept as the count sent by the server at init.
            this.freeSpinsAvailable = freeSpinsAvailable;
        }
    }
}
