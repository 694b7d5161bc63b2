/*
 * Computes each all-in player's expected winnings by running out the board cards still to come.
 * CalculateAllinEv walks the pots in order and asks GetShares for the average fraction each
 * contender wins. It adds that fraction times the pot size to the player's AllinEv, and the first
 * pot's fractions also become WinChance. GetShares either enumerates every possible runout or
 * draws a fixed random sample of them. It scores each seven-card hand with Score, whose packed
 * long values can be compared directly. Players are updated in place, and the same list is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// All-in equity: each pot is shared over every board that can still come, given the known
    /// hole cards of all the players and the pot's board. Up to MaxExactBoards boards are counted
    /// exactly; beyond that (early all-ins) a fixed sample of boards is drawn with a fixed seed,
    /// so the same hand always gives the same result.
    /// </summary>
    public static class AllinEvHelper
    {
        /// <summary>
        /// Upper limit for counting runouts exactly. Two players all-in preflop leave 48 unseen
        /// cards and 5 to come, so C(48,5) = 1,712,304 and that case is sampled. The same two
        /// players on the flop leave C(45,2) = 990 runouts, which are all enumerated.
        /// </summary>
        private const int MaxExactBoards = 50000;
        /// <summary>
        /// Number of random runouts drawn when exact counting would go over MaxExactBoards.
        /// </summary>
        private const int SampledBoards = 20000;

        public static List<AllinEvPlayerData> CalculateAllinEv(List<AllinEvPlayerData> players, List<SidePotData> pots)
        {
            // Every shown hole card is removed from the deck of every pot, whether or not its
            // owner contends for that pot.
            var deadCards = players.SelectMany(p => p.Cards.ListCards).Select(CardIndex).ToList();

            for (int potIndex = 0; potIndex < pots.Count; potIndex++)
            {
                var pot = pots[potIndex];
                // Contenders keep the order of the players list, so shares[i] belongs to
                // pretenders[i].
                var pretenders = players.Where(p => pot.Pretenders.Contains(p.Nickname)).ToList();
                var shares = GetShares(pretenders, pot.Board, deadCards);
                for (int i = 0; i < pretenders.Count; i++)
                {
                    // AllinEv accumulates across pots, so a player in the main pot and one side
                    // pot gets both contributions.
                    pretenders[i].AllinEv += pot.PotSize * shares[i];
                    // WinChance comes only from the first pot in the list; side pots do not change
                    // it.
                    if (potIndex == 0)
                        pretenders[i].WinChance = shares[i];
                }
            }

            // Rounding happens once, after all pots are summed, so per-pot amounts are never
            // rounded on their own.
            foreach (var player in players)
                player.AllinEv = Math.Round(player.AllinEv, 2);
            return players;
        }

        /// <summary>
        /// Each pretender's average share of a pot over the boards still possible.
        /// </summary>
        private static double[] GetShares(List<AllinEvPlayerData> pretenders, string board, List<int> deadCards)
        {
            var shares = new double[pretenders.Count];
            var boardCards = string.IsNullOrEmpty(board) ? new List<int>() : board.GetCards().Select(CardIndex).ToList();
            var deck = Enumerable.Range(0, 52).Except(deadCards).Except(boardCards).ToArray();
            // Number of cards still to come. On a full board this is 0, which leads to one
            // AddBoard call with an empty runout.
            int missing = 5 - boardCards.Count;

            var hands = pretenders.Select(p => p.Cards.ListCards.Select(CardIndex).ToArray()).ToList();
            // Reused seven-card buffer: two hole cards, then the known board, then the runout.
            var cards = new int[7];
            var scores = new long[pretenders.Count];
            int boardsCount = 0;

            // Scores every contender on one runout and gives each player tied for the best score
            // 1/winners of that board. With three players where two tie on top, the shares are
            // 0.5, 0.5 and 0.
            void AddBoard(int[] runout)
            {
                long best = long.MinValue;
                int winners = 0;
                for (int i = 0; i < hands.Count; i++)
                {
                    cards[0] = hands[i][0];
                    cards[1] = hands[i][1];
                    for (int b = 0; b < boardCards.Count; b++)
                        cards[2 + b] = boardCards[b];
                    for (int r = 0; r < missing; r++)
                        cards[2 + boardCards.Count + r] = runout[r];
                    scores[i] = Score(cards);
                    if (scores[i] > best)
                    {
                        best = scores[i];
                        winners = 1;
                    }
                    else if (scores[i] == best)
                        winners++;
                }

                for (int i = 0; i < hands.Count; i++)
                    if (scores[i] == best)
                        shares[i] += 1.0 / winners;
                boardsCount++;
            }

            var chosen = new int[missing];
            // Combinations works in double so large counts cannot overflow an integer. With
            // missing 0 it returns 1, and that case is enumerated.
            if (Combinations(deck.Length, missing) <= MaxExactBoards)
            {
                // Picks cards at increasing deck positions, so each runout is visited once
                // whatever the order of its cards.
                void Enumerate(int start, int depth)
                {
                    if (depth == missing)
                    {
                        AddBoard(chosen);
                        return;
                    }

                    for (int i = start; i < deck.Length; i++)
                    {
                        chosen[depth] = deck[i];
                        Enumerate(i + 1, depth + 1);
                    }
                }

                Enumerate(0, 0);
            }
            else
            {
                // Seed 1 makes the sampled runouts, and so the results, repeat from run to run.
                var random = new Random(1);
                var pool = (int[])deck.Clone();
                // Each sample is a partial Fisher–Yates shuffle: only the first missing positions
                // of pool are redrawn, which gives distinct cards within one runout. Pool keeps
                // its previous order between samples.
                for (int n = 0; n < SampledBoards; n++)
                {
                    for (int i = 0; i < missing; i++)
                    {
                        int j = random.Next(i, pool.Length);
                        (pool[i], pool[j]) = (pool[j], pool[i]);
                        chosen[i] = pool[i];
                    }

                    AddBoard(chosen);
                }
            }

            // Turns the summed wins into average fractions per board counted.
            for (int i = 0; i < shares.Length; i++)
                shares[i] /= boardsCount;
            return shares;
        }

        /// <summary>
        /// Binomial coefficient n choose k, built as a running product. For C(45,2): 45 / 1 = 45,
        /// then 45 * 44 / 2 = 990.
        /// </summary>
        private static double Combinations(int n, int k)
        {
            double result = 1;
            for (int i = 0; i < k; i++)
                result = result * (n - i) / (i + 1);
            return result;
        }

        /// <summary>
        /// 0..51: rank 2..14 times four plus the suit.
        /// </summary>
        private static int CardIndex(Card card) => (card.Rank - 2) * 4 + (int)card.Suit;

        /// <summary>
        /// Strength of the best five of the seven cards: the category (PokerHands) in the high
        /// bits, then the ranks that decide between hands of that category.
        /// </summary>
        private static long Score(int[] cards)
        {
            // rankCounts is indexed directly by rank 2..14. Each suit mask and rankMask set bit r
            // for rank r, so bit 14 is the ace.
            var rankCounts = new int[15];
            var suitMasks = new int[4];
            int rankMask = 0;
            foreach (int card in cards)
            {
                // Inverse of CardIndex: the index divided by four gives rank minus 2, and the
                // remainder gives the suit.
                int rank = card / 4 + 2;
                rankCounts[rank]++;
                suitMasks[card % 4] |= 1 << rank;
                rankMask |= 1 << rank;
            }

            // A suit with at least five cards settles the result here. A straight within that
            // suit's ranks is a straight flush; otherwise the suit's five highest ranks form the
            // flush.
            foreach (int suitMask in suitMasks)
            {
                if (BitCount(suitMask) < 5)
                    continue;
                int straightFlushTop = StraightTop(suitMask);
                return straightFlushTop > 0
                    ? Pack(PokerHands.StraightFlush, straightFlushTop)
                    : Pack(PokerHands.Flush, TopRanks(suitMask, 5));
            }

            int quads = 0, trips = 0, secondTrips = 0, pair = 0, secondPair = 0;
            // Scanning from the ace down records the highest rank of each count first. A third
            // pair is not kept as a pair, but it stays in rankMask as a kicker candidate.
            for (int rank = 14; rank >= 2; rank--)
            {
                switch (rankCounts[rank])
                {
                    case 4:
                        quads = rank;
                        break;
                    case 3:
                        if (trips == 0) trips = rank;
                        else if (secondTrips == 0) secondTrips = rank;
                        break;
                    case 2:
                        if (pair == 0) pair = rank;
                        else if (secondPair == 0) secondPair = rank;
                        break;
                }
            }

            if (quads > 0)
                return Pack(PokerHands.Quads, quads, TopRanks(rankMask & ~(1 << quads), 1));
            // Two sets of trips also make a full house. Math.Max uses the higher of the second
            // trips and the best pair as the pair part.
            if (trips > 0 && (secondTrips > 0 || pair > 0))
                return Pack(PokerHands.FullHouse, trips, Math.Max(secondTrips, pair));

            int straightTop = StraightTop(rankMask);
            if (straightTop > 0)
                return Pack(PokerHands.Straight, straightTop);
            if (trips > 0)
                return Pack(PokerHands.ThreeOfAKind, trips, TopRanks(rankMask & ~(1 << trips), 2));
            if (pair > 0 && secondPair > 0)
                return Pack(PokerHands.TwoPairs, pair, secondPair, TopRanks(rankMask & ~(1 << pair) & ~(1 << secondPair), 1));
            if (pair > 0)
                return Pack(PokerHands.Pair, pair, TopRanks(rankMask & ~(1 << pair), 3));
            return Pack(PokerHands.HighCard, TopRanks(rankMask, 5));
        }

        /// <summary>
        /// Builds a base-16 number: the category first, then each rank as one hex digit, padded to
        /// five rank digits. Comparing the longs therefore compares the category, then the ranks
        /// from left to right. A pair of tens with A, K, Q kickers gives the digits 10, 14, 13, 12,
        /// 0 after the category.
        /// </summary>
        private static long Pack(PokerHands type, params object[] ranks)
        {
            long score = (long)type;
            int count = 0;
            foreach (var item in ranks)
            {
                // Each argument is either a single rank or an int[] from TopRanks; both are
                // flattened in order.
                foreach (int rank in item is int[] list ? list : new[] { (int)item })
                {
                    score = score * 16 + rank;
                    count++;
                }
            }

            // Padding gives every category the same width, so a hand scored with fewer ranks still
            // stays above every lower category.
            for (; count < 5; count++)
                score *= 16;
            return score;
        }

        private static int[] TopRanks(int mask, int count)
        {
            var result = new List<int>();
            for (int rank = 14; rank >= 2 && result.Count < count; rank--)
                if ((mask & (1 << rank)) != 0)
                    result.Add(rank);
            return result.ToArray();
        }

        /// <summary>
        /// Highest card of a straight in the rank mask (5 for A-2-3-4-5), 0 when there is none.
        /// </summary>
        private static int StraightTop(int mask)
        {
            // The ace is also set as rank 1, so A-2-3-4-5 is found with top 5.
            if ((mask & (1 << 14)) != 0)
                mask |= 1 << 1;
            for (int top = 14; top >= 5; top--)
            {
                // Five consecutive bits ending at top: top 5 covers ranks 1..5 and top 14 covers
                // 10..14. Scanning downward returns the highest straight.
                int run = 0x1F << (top - 4);
                if ((mask & run) == run)
                    return top;
            }

            return 0;
        }

        private static int BitCount(int mask) => System.Numerics.BitOperations.PopCount((uint)mask);
    }
}
