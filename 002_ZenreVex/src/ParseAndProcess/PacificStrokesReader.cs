/*
 * Extends the base player reader to handle big blind lines that name a player the base reader did
 * not recognise. While the hand's big blind amount is unknown, it reads the amount after "posts
 * big blind", creates that player and adds it to both player lists.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class PacificStrokesReader : StrokesReader
    {
        public PacificStrokesReader(System.Collections.Generic.List<string> strokes, HandParseResult handParseResult) : base(strokes, handParseResult) { }

        public PacificStrokesReader(System.Collections.Generic.List<string> strokes) : base(strokes) { }

        public override PlayerParsedData ReadPlayer()
        {
            var player = base.ReadPlayer();

            if (player != null)
            {
                return player;
            }

            var bbAmount = HandParseResult.BBAmount;

            if (!bbAmount.HasValue)
            {
                int bigBlindPos = CurrentStroke.IndexOf("posts big blind", StringComparison.Ordinal);

                if (bigBlindPos != -1)
                {
                    HandParseResult.BBAmount = Current.SkipTo(bigBlindPos + "posts big blind".Length + 1).ReadDouble();

                    // The nickname is the text before the phrase minus one separating space, and
                    // the stack is set to 100 big blinds, so 0.5 gives 50.
                    player = new PlayerParsedData
                    {
                        Nickname = CurrentStroke.Substring(0, CurrentStroke.IndexOf("posts big blind", StringComparison.Ordinal) - 1),
                        Stacksize = HandParseResult.BBAmount.Value * 100
                    };

                    // First throws if no player has posted the small blind. The new seat is the
                    // one after the small blind and wraps to 1 past the table size, which defaults
                    // to 10: a small blind in seat 6 at a 6-seat table gives 7, so seat 1.
                    int seatNmb = PlayersSorted.First(x => x.PostedSmallBlind == true).SeatNmb + 1;

                    if (seatNmb > (HandParseResult.TableSize ?? 10))
                    {
                        seatNmb = 1;
                    }

                    player.SeatNmb = seatNmb;
                    player.PostedBigBlind = true;

                    PlayersSorted.Add(player);
                    PlayersSorted.SortBy(x => -x.Nickname.Length);

                    HandParseResult.PlayersParseData.Add(player);
                    HandParseResult.PlayersParseData.SortBy(x => x.SeatNmb);

                    Current.SkipTo(player.Nickname.Length);
                    return player;
                }
            }

            return null;
        }
    }
}
