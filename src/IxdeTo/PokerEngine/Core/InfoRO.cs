namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// Chances for one street, in percent (0 to 100), as ChanceCalculator.getInfo works them out.
    /// </summary>
    public class InfoRO
    {
        // Own chance to hold the best hand at the table (ties shared).
        public double ownRanking;

        // The chance of one opponent to hold the best hand with a random hand in place of ours:
        // what a typical opponent can expect, about 100 / playerCount.
        public double otherRanking;

        // The part of otherRanking won with a hand that also beats ours, so at most otherRanking.
        public double otherHigh;
    }
}
