using System;
using System.Collections.Generic;

namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// Ranks hands (getBestHand, also used by PokerHandData) and works out the bots' chances
    /// (getInfo) by dealing the unseen cards a fixed number of times.
    /// </summary>
    public class ChanceCalculator
    {
        public static readonly ChanceCalculator Instance = new ChanceCalculator();

        private const int SAMPLES = 500;

        /// <summary>
        /// The first InfoRO is the street as it lies (only the opponents' cards unknown); before
        /// the river a second one also deals the rest of the board: the showdown. Bot reads its
        /// feel from the first and its possibility from the last. Opponents are playerCount - 1
        /// random hands.
        /// </summary>
        public List<InfoRO> getInfo(int seat, int playerCount, string roundState, List<CardInfo> hand, List<CardInfo> table, List<CardInfo> excluded)
        {
            List<CardInfo> unseen = new List<CardInfo>();
            for (int suit = 0; suit < 4; suit++)
            {
                for (int value = 2; value <= 14; value++)
                {
                    if (!HasCard(hand, value, suit) && !HasCard(table, value, suit) && !HasCard(excluded, value, suit))
                    {
                        unseen.Add(new CardInfo { Value = value, Suit = suit });
                    }
                }
            }
            // Seeded by seat, so the same cards at the same seat always give the same chances.
            Random random = new Random(seat);
            List<InfoRO> result = new List<InfoRO> { GetStreetInfo(table.Count, playerCount - 1, hand, table, unseen.ToArray(), random) };
            if (roundState != "river")
            {
                result.Add(GetStreetInfo(5, playerCount - 1, hand, table, unseen.ToArray(), random));
            }
            return result;
        }

        /// <summary>
        /// The first entry holds the best hand of all cards (foundHand[0] is its HandValue,
        /// foundHandCards its ranking cards then kickers, at most 5). Seat, player count and
        /// round state are not needed to rank a hand.
        /// </summary>
        public List<HandFunctionRO> getBestHand(List<CardInfo> all, List<CardInfo> player, int seat, int playerCount, string roundState)
        {
            return new List<HandFunctionRO> { FindBestHand(all, player) };
        }

        private InfoRO GetStreetInfo(int boardSize, int opponents, List<CardInfo> hand, List<CardInfo> table, CardInfo[] deck, Random random)
        {
            int boardNeeded = boardSize - table.Count;
            // Only as many opponents as the unseen cards allow (a royal deck has 20 cards), plus
            // one random hand in place of ours.
            opponents = Math.Min(opponents, (deck.Length - boardNeeded) / 2 - 1);
            int draw = boardNeeded + 2 * (opponents + 1);
            long[] oppScores = new long[opponents];
            double own = 0.0;
            double other = 0.0;
            double high = 0.0;
            for (int s = 0; s < SAMPLES; s++)
            {
                for (int d = 0; d < draw; d++)
                {
                    int j = random.Next(d, deck.Length);
                    CardInfo swap = deck[d];
                    deck[d] = deck[j];
                    deck[j] = swap;
                }
                List<CardInfo> board = new List<CardInfo>(table);
                for (int d = 0; d < boardNeeded; d++)
                {
                    board.Add(deck[d]);
                }
                long ownScore = Score(board, hand[0], hand[1]);
                long bestOpp = long.MinValue;
                for (int o = 0; o < opponents; o++)
                {
                    oppScores[o] = Score(board, deck[boardNeeded + 2 * o], deck[boardNeeded + 2 * o + 1]);
                    bestOpp = Math.Max(bestOpp, oppScores[o]);
                }
                long stand = Score(board, deck[draw - 2], deck[draw - 1]);
                int oppTies = 0;
                foreach (long score in oppScores)
                {
                    if (score == bestOpp) oppTies++;
                }
                if (ownScore > bestOpp) own += 1.0;
                else if (ownScore == bestOpp) own += 1.0 / (oppTies + 1);
                // The opponents' chances are counted against the stand-in hand instead of ours.
                long best = Math.Max(bestOpp, stand);
                int ties = (stand == best ? 1 : 0) + (bestOpp == best ? oppTies : 0);
                foreach (long score in oppScores)
                {
                    if (score != best) continue;
                    other += 1.0 / ties;
                    if (score > ownScore) high += 1.0 / ties;
                }
            }
            return new InfoRO
            {
                ownRanking = own * 100.0 / SAMPLES,
                otherRanking = other * 100.0 / (SAMPLES * opponents),
                otherHigh = high * 100.0 / (SAMPLES * opponents)
            };
        }

        // Compares like GetWinners: hand value first, then the found cards in order.
        private long Score(List<CardInfo> board, CardInfo first, CardInfo second)
        {
            List<CardInfo> cards = new List<CardInfo>(board) { first, second };
            HandFunctionRO hand = FindBestHand(cards, null);
            long score = hand.foundHand[0];
            for (int i = 0; i < 5; i++)
            {
                score = score * 15 + (i < hand.foundHandCards.Count ? hand.foundHandCards[i].Value : 0);
            }
            return score;
        }

        private HandFunctionRO FindBestHand(List<CardInfo> all, List<CardInfo> player)
        {
            // Row 0 counts the cards of each value, row 1 + suit those of one suit. Slot 1 repeats
            // the ace, so a straight can start with it.
            HandFunctionRO hand = new HandFunctionRO(5);
            foreach (CardInfo card in all)
            {
                hand[0][card.Value]++;
                hand[card.Suit + 1][card.Value]++;
                if (card.Value == 14)
                {
                    hand[0][1]++;
                    hand[card.Suit + 1][1]++;
                }
            }
            List<CardInfo> sorted = new List<CardInfo>(all);
            sorted.Sort((a, b) => b.Value - a.Value);
            // Values held, the biggest groups first, then the higher value.
            List<int> groups = new List<int>();
            for (int value = 14; value >= 2; value--)
            {
                if (hand[0][value] > 0) groups.Add(value);
            }
            groups.Sort((a, b) => hand[0][a] != hand[0][b] ? hand[0][b].CompareTo(hand[0][a]) : b - a);
            int flushSuit = -1;
            for (int suit = 0; suit < 4; suit++)
            {
                double count = 0;
                for (int value = 2; value <= 14; value++) count += hand[suit + 1][value];
                if (count >= 5) flushSuit = suit;
            }
            int straightFlushHigh = flushSuit < 0 ? 0 : StraightHigh(hand[flushSuit + 1]);
            int straightHigh = StraightHigh(hand[0]);
            int first = groups.Count > 0 ? (int)hand[0][groups[0]] : 0;
            int second = groups.Count > 1 ? (int)hand[0][groups[1]] : 0;
            HandValue handValue;
            FoundHandCardsVO found = new FoundHandCardsVO();
            if (straightFlushHigh > 0)
            {
                handValue = straightFlushHigh == 14 ? HandValue.ROYAL_FLUSH : HandValue.STRAIGHT_FLUSH;
                TakeStraight(found, sorted, straightFlushHigh, flushSuit);
            }
            else if (first == 4)
            {
                handValue = HandValue.FOUR_OF_A_KIND;
                Take(found, sorted, groups[0], -1, 4);
            }
            else if (first == 3 && second >= 2)
            {
                handValue = HandValue.FULL_HOUSE;
                Take(found, sorted, groups[0], -1, 3);
                Take(found, sorted, groups[1], -1, 2);
            }
            else if (flushSuit >= 0)
            {
                handValue = HandValue.FLUSH;
                foreach (CardInfo card in sorted)
                {
                    if (card.Suit == flushSuit && found.Count < 5) found.Add(card);
                }
            }
            else if (straightHigh > 0)
            {
                handValue = HandValue.STRAIGHT;
                TakeStraight(found, sorted, straightHigh, -1);
            }
            else if (first == 3)
            {
                handValue = HandValue.THREE_OF_KIND;
                Take(found, sorted, groups[0], -1, 3);
            }
            else if (first == 2 && second == 2)
            {
                handValue = HandValue.TWO_PAIR;
                Take(found, sorted, groups[0], -1, 2);
                Take(found, sorted, groups[1], -1, 2);
            }
            else if (first == 2)
            {
                handValue = HandValue.PAIR;
                Take(found, sorted, groups[0], -1, 2);
            }
            else
            {
                handValue = HandValue.HIGH_CARD;
            }
            // Kickers fill up to five cards, the highest first.
            foreach (CardInfo card in sorted)
            {
                if (found.Count < 5 && !found.Contains(card)) found.Add(card);
            }
            foreach (CardInfo card in found)
            {
                if (player != null && player.Contains(card)) found.handCardAmount++;
            }
            hand.foundHand = new List<int> { (int)handValue };
            hand.foundHandCards = found;
            hand.functionName = handValue.ToString();
            return hand;
        }

        // The top value of the highest five values in a row (slot 1 being the ace), or 0.
        private static int StraightHigh(List<double> row)
        {
            for (int high = 14; high >= 5; high--)
            {
                int value = high;
                while (value > high - 5 && row[value] > 0) value--;
                if (value == high - 5) return high;
            }
            return 0;
        }

        private static void TakeStraight(FoundHandCardsVO found, List<CardInfo> sorted, int high, int suit)
        {
            for (int value = high; value > high - 5; value--)
            {
                Take(found, sorted, value == 1 ? 14 : value, suit, 1);
            }
        }

        private static void Take(FoundHandCardsVO found, List<CardInfo> sorted, int value, int suit, int count)
        {
            foreach (CardInfo card in sorted)
            {
                if (count > 0 && card.Value == value && (suit < 0 || card.Suit == suit) && !found.Contains(card))
                {
                    found.Add(card);
                    count--;
                }
            }
        }

        private static bool HasCard(List<CardInfo> cards, int value, int suit)
        {
            return cards != null && cards.Exists(card => card.Value == value && card.Suit == suit);
        }
    }
}
