/*
 * A list of hand-function entries paired with a parallel list of percentage values.
 */
using System.Collections.Generic;

namespace IxdeTo.PokerEngine.Core
{
    public class HandPercentagesRO : List<HandFunctionRO>
    {
        public List<double> totalPercentages = new List<double>();
        public List<int> foundHand;
        public FoundHandCardsVO foundHandCards;

        /// <summary>
        /// Fills both lists to count with null and zero, so index i matches across them.
        /// </summary>
        public HandPercentagesRO(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Add(null);
                totalPercentages.Add(0f);
            }
        }

        public HandPercentagesRO()
        {
        }

        public override string ToString()
        {
            string s = "totalPercentages = ";

            for (int i = 0; i < totalPercentages.Count; i++)
            {
                // Every value gets a trailing comma; an empty list yields only the label.
                s += totalPercentages[i] + ",";
            }

            return s;
        }
    }
}
