/*
 * Stores a grid of doubles with count rows, each starting as fifteen zeros, plus fields for a
 * found hand, its cards and a name.
 */
using System.Collections.Generic;

namespace IxdeTo.PokerEngine.Core
{
    public class HandFunctionRO:List<List<double>>
    {

        public HandFunctionRO(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Adding null first creates slot i, which the indexer in CreateSubList needs
                // before it can assign the row.
                Add(null);
                CreateSubList(i, 15);
            }
        }

        private void CreateSubList(int index, int count)
        {
            this[index] = new List<double>();
            for (int i = 0; i < count; i++)
            {
                this[index].Add(0);
            }
        }

        public List<int> foundHand;

        public FoundHandCardsVO foundHandCards;

        public string functionName = "";
    }
}
