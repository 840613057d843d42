/*
 * Wraps a reel index array in a serializable struct; the constructor keeps the caller's array
 * reference.
 */
namespace IxdeTo.PokerWorld.Slots.Calculations
{
    [System.Serializable]
    public struct ReelIndexesSaveData
    {
        public int[] reelIndexes;

        public ReelIndexesSaveData(int[] reelIndexes)
        {
            this.reelIndexes = reelIndexes;
        }
    }
}
