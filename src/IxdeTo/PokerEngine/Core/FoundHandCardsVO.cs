/*
 * A list of cards that also carries a separate integer count.
 */
using System.Collections.Generic;

namespace IxdeTo.PokerEngine.Core
{
    public class FoundHandCardsVO : List<CardInfo>
    {
        public int handCardAmount;
    }
}
