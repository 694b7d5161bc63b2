/*
 * Turns Winamax text hand histories into a HandParseResult. After the header, one loop reads each
 * trimmed, non-blank line and sends it on by its start: the table line, the seat lines, the "***"
 * markers, the total-pot line, and player lines. Seat lines count only before the summary and
 * before any street has started, so the summary's own "Seat" lines are passed over. Once the
 * summary marker is read, player lines are ignored and only the pot line still counts. The result
 * goes through HhReadHelper.Complete before it is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Parsers
{
    /// <summary>
    /// Reads Winamax hand histories: PokerStars-like text without the colon after the nickname,
    /// amounts with the € after the number, raises as totals ("raises 0.04€ to 0.06€"). A
    /// collected pot includes a returned uncalled bet.
    /// <code>
    /// Winamax Poker - CashGame - HandId: #7001-12-1591012800 - Holdem no limit (0.01€/0.02€) - 2020/06/01 12:00:00 UTC
    /// Table: 'Nice 05' 6-max (real money) Seat #1 is the button
    /// Seat 1: Ann (2€)
    /// *** ANTE/BLINDS ***
    /// Ann posts small blind 0.01€
    /// Dealt to Hero [Ah Kd]
    /// *** PRE-FLOP ***
    /// Ann raises 0.04€ to 0.06€
    /// *** FLOP *** [2c 3d 4h]
    /// Ann collected 0.12€ from pot
    /// *** SUMMARY ***
    /// Total pot 0.12€ | No rake
    /// </code>
    /// Tournaments: 'Winamax Poker - Tournament "Freeroll" buyIn: 0.90€ + 0.10€ level: 3 - HandId:
    /// ... - Holdem no limit (5/20/40) - ...' (ante, small and big blind) and the tournament id in
    /// the table name: 'Freeroll(8001)#002'.
    /// </summary>
    public class WinamaxParser : IHHParser
    {
        /// <summary>
        /// Accepts text whose first non-blank line, with any byte-order mark removed, starts with
        /// "Winamax Poker - ". The hh builder is not read.
        /// </summary>
        public bool CanParse(StringBuilder hh, List<string> strokes)
        {
            string first = strokes.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x))?.TrimStart('\uFEFF');
            return first != null && first.StartsWith("Winamax Poker - ", StringComparison.Ordinal);
        }

        public HandParseResult Parse(StringBuilder hh, List<string> strokes)
        {
            var reader = new StrokesReader(strokes, new HandParseResult { Hh = hh, Room = Rooms.Winamax, HhFormatRoom = Rooms.Winamax });
            var result = reader.HandParseResult;

            // The header must be the first line the reader yields, and no line at all throws. The
            // other lines may come in any order the loop accepts.
            if (!reader.MoveNextNotEmpty())
                throw new FormatException("Empty hand history");
            ReadHeader(reader.CurrentStroke.TrimStart('\uFEFF'), result);

            bool inSummary = false;
            while (reader.MoveNext())
            {
                string line = reader.CurrentStroke.Trim();
                if (line.Length == 0)
                    continue;

                if (line.StartsWith("Table: '", StringComparison.Ordinal))
                    ReadTable(line, result);
                else if (line.StartsWith("Seat ", StringComparison.Ordinal) && !inSummary && result.StreetsParseData.Count == 0)
                    HhReadHelper.ReadSeatInParentheses(reader, line, " (");
                else if (line.StartsWith("*** ", StringComparison.Ordinal))
                    inSummary |= ReadStreetLine(reader, line);
                else if (line.StartsWith("Total pot", StringComparison.Ordinal))
                    result.Rake = line.Contains("No rake") ? 0 : HhReadHelper.ReadAmountAfter(line, "Rake ");
                else if (!inSummary)
                    ReadPlayerLine(reader, line);
            }

            return HhReadHelper.Complete(result);
        }

        public HandLightParseResult LightParse(StringBuilder hh, List<string> strokes) => HhReadHelper.ToLight(Parse(hh, strokes));

        public IHHParser Clone() => new WinamaxParser();

        private static void ReadHeader(string line, HandParseResult result)
        {
            // The sample header splits on " - " into "Winamax Poker", "CashGame", "HandId:
            // #7001-12-1591012800", "Holdem no limit (0.01€/0.02€)" and the date, which is always
            // the last part.
            var parts = line.Split(new[] { " - " }, StringSplitOptions.None);
            result.IsTourney = line.StartsWith("Winamax Poker - Tournament", StringComparison.Ordinal)
                               || line.StartsWith("Winamax Poker - Sit", StringComparison.Ordinal);

            // "HandId: #7001-12-1591012800": table and hand number at the table make the number.
            string handId = parts.FirstOrDefault(x => x.StartsWith("HandId:", StringComparison.Ordinal))
                            ?? throw new FormatException("No hand id");
            // The "-" pieces become numbers, and a piece that doesn't parse becomes 0, so
            // "#7001-12-1591012800" gives 7001, 12 and 1591012800.
            var ids = handId.Substring(handId.IndexOf('#') + 1).Split('-').Select(x => long.TryParse(x, out long v) ? v : 0).ToList();
            try
            {
                // The game number is the first piece times a million plus the second, here
                // 7001000012; the third piece is not used. If the checked sum overflows, the
                // wrapped unchecked value is stored. With a single piece, that piece is the game
                // number.
                result.GameNumber = ids.Count > 1 ? checked(ids[0] * 1000000 + ids[1]) : ids[0];
            }
            catch (OverflowException)
            {
                result.GameNumber = unchecked(ids[0] * 1000000 + ids[1]);
            }

            string game = parts.FirstOrDefault(x => x.StartsWith("Holdem", StringComparison.Ordinal) || x.StartsWith("Omaha", StringComparison.Ordinal)) ?? string.Empty;
            result.IsOmaha = game.StartsWith("Omaha", StringComparison.Ordinal);
            result.IsPotLimit = game.Contains("pot limit");
            // "fixed limit" always means limit. Otherwise a " limit" that isn't "no limit" or "pot
            // limit" does.
            result.IsLimit = game.Contains("fixed limit") || (game.Contains(" limit") && !game.Contains("no limit") && !game.Contains("pot limit"));

            // "(0.01€/0.02€)" or, in tournaments, "(ante/small/big)".
            var blinds = (HhReadHelper.Between(game, '(', ')') ?? string.Empty).Split('/');
            // The last two parts are always small and big blind; a third part in front is the
            // ante. So "(5/20/40)" gives ante 5, small blind 20 and big blind 40.
            if (blinds.Length >= 2)
            {
                result.BBAmount = HhReadHelper.ReadAmount(blinds[blinds.Length - 1]);
                result.SBAmount = HhReadHelper.ReadAmount(blinds[blinds.Length - 2]);
                if (blinds.Length == 3)
                    result.Ante = HhReadHelper.ReadAmount(blinds[0]);
            }

            if (result.IsTourney == true)
            {
                var info = result.TournamentInfo;
                // The buy-in text runs from "buyIn:" to " level:". "buyIn: 0.90€ + 0.10€ level: 3"
                // leaves " 0.90€ + 0.10€", which gives BuyIn 0.90 and Rake 0.10; a third part
                // marks a bounty and is counted in BuyIn.
                string buyIn = line.Contains("buyIn:") ? line.Substring(line.IndexOf("buyIn:", StringComparison.Ordinal) + 6) : string.Empty;
                int level = buyIn.IndexOf(" level:", StringComparison.Ordinal);
                if (level != -1)
                    buyIn = buyIn.Substring(0, level);
                var amounts = buyIn.Split('+').Select(x => HhReadHelper.ReadAmount(x)).ToList();
                info.BuyIn = amounts.Count > 1 ? amounts.Take(amounts.Count - 1).Sum() : amounts.FirstOrDefault();
                info.Rake = amounts.Count > 1 ? amounts.Last() : 0;
                info.HasBounty = amounts.Count > 2;
                // A freeroll or a header without "buyIn:" is recorded in euros rather than left
                // without a currency.
                info.Currency = buyIn.Contains("FREEROLL") || buyIn.Trim().Length == 0 ? Currencies.Euro : HhReadHelper.ReadCurrency(buyIn);
            }
            else
                result.Currency = line.Contains("play money") ? Currencies.PlayMoney : HhReadHelper.ReadCurrency(game) ?? Currencies.Euro;

            // The last " - " part holds the date and zone, with two-digit fields such as
            // "2020/06/01 12:00:00 UTC".
            result.DatePlayed = HhReadHelper.ReadDateWithZone(parts.Last(), "yyyy/MM/dd HH:mm:ss");
        }

        /// <summary>
        /// "Table: 'Nice 05' 6-max (real money) Seat #1 is the button"; tournament tables carry
        /// the tournament id and table number: "'Freeroll(8001)#002'".
        /// </summary>
        private static void ReadTable(string line, HandParseResult result)
        {
            // The name runs from index 8, after "Table: '", to the first apostrophe after it,
            // giving "Nice 05" in the sample.
            int close = line.IndexOf('\'', 8);
            result.TableName = line.Substring(8, Math.Max(0, close - 8));
            if (line.IndexOf("-max", close, StringComparison.Ordinal) != -1)
                result.TableSize = (int?)HhReadHelper.ReadLong(line, close);
            result.ButtonSeatNmb = (int?)HhReadHelper.ReadLongAfter(line, "Seat #");
            if (result.IsTourney == true)
            {
                // "Freeroll(8001)#002" gives tournament id 8001 from the last parentheses and
                // table number 2 from the text after the last "#".
                string id = HhReadHelper.Between(result.TableName, '(', ')', Math.Max(0, result.TableName.LastIndexOf('(')));
                if (int.TryParse(id, out int tournamentId))
                    result.TournamentInfo.TournamentId = tournamentId;
                int hash = result.TableName.LastIndexOf('#');
                if (hash != -1 && int.TryParse(result.TableName.Substring(hash + 1), out int tableNumber))
                    result.TableNumber = tableNumber;
            }
        }

        /// <summary>
        /// "*** PRE-FLOP ***", "*** FLOP *** [2c 3d 4h]", "*** TURN *** [2c 3d 4h][5s]", ...; true
        /// for the summary.
        /// </summary>
        private static bool ReadStreetLine(StrokesReader reader, string line)
        {
            // The cards in the last brackets are read for every marker but passed on only for
            // flop, turn and river. In "[2c 3d 4h][5s]" the turn gets just "5s".
            var cards = HhReadHelper.ReadCards(HhReadHelper.Between(line, '[', ']', Math.Max(0, line.LastIndexOf('['))));
            // "*** ANTE/BLINDS ***" matches none of these, so blinds are posted before any street
            // has started.
            if (line.StartsWith("*** PRE-FLOP", StringComparison.Ordinal))
                reader.StartStreet(Streets.Preflop);
            else if (line.StartsWith("*** FLOP", StringComparison.Ordinal))
                reader.StartStreet(Streets.Flop, cards);
            else if (line.StartsWith("*** TURN", StringComparison.Ordinal))
                reader.StartStreet(Streets.Turn, cards);
            else if (line.StartsWith("*** RIVER", StringComparison.Ordinal))
                reader.StartStreet(Streets.River, cards);
            else if (line.StartsWith("*** SHOW DOWN", StringComparison.Ordinal))
                reader.EndStreets();
            else if (line.StartsWith("*** SUMMARY", StringComparison.Ordinal))
            {
                reader.EndStreets();
                return true;
            }

            return false;
        }

        private static void ReadPlayerLine(StrokesReader reader, string line)
        {
            // The dealt-cards line is handled by the helper, and the rest of this method is
            // skipped for it.
            if (HhReadHelper.ReadDealtCards(reader, line))
                return;

            var player = reader.ReadPlayer();
            if (player == null)
                return;

            // The line is taken to start with the nickname, since there is no colon. The remainder
            // is cut by the nickname's length, capped at the line length.
            string rest = line.Substring(Math.Min(line.Length, player.Nickname.Length)).Trim();
            bool isAllin = rest.Contains("and is all-in");

            if (rest.StartsWith("posts small blind", StringComparison.Ordinal))
                reader.PostBlind(player, false, HhReadHelper.ReadAmount(rest));
            else if (rest.StartsWith("posts big blind", StringComparison.Ordinal))
                reader.PostBlind(player, true, HhReadHelper.ReadAmount(rest));
            else if (rest.StartsWith("posts ante", StringComparison.Ordinal))
                reader.HandParseResult.Ante = HhReadHelper.ReadAmount(rest);
            else if (rest.StartsWith("folds", StringComparison.Ordinal))
                reader.AddAction(player, ActionTypes.Fold);
            else if (rest.StartsWith("checks", StringComparison.Ordinal))
                reader.AddAction(player, ActionTypes.Check);
            else if (rest.StartsWith("calls", StringComparison.Ordinal))
                reader.AddAction(player, ActionTypes.Call, HhReadHelper.ReadAmount(rest), isAllin);
            else if (rest.StartsWith("bets", StringComparison.Ordinal))
                reader.AddAction(player, ActionTypes.Bet, HhReadHelper.ReadAmount(rest), isAllin);
            else if (rest.StartsWith("raises", StringComparison.Ordinal))
                reader.AddAction(player, ActionTypes.Raise, HhReadHelper.ReadAmountAfter(rest, " to "), isAllin);
            else if (rest.StartsWith("shows", StringComparison.Ordinal))
            {
                var cards = HhReadHelper.ReadCards(HhReadHelper.Between(rest, '[', ']'));
                if (cards.Count > 0)
                    player.Cards = cards;
            }
            else if (rest.StartsWith("collected", StringComparison.Ordinal))
                player.PotWonAtSd = (player.PotWonAtSd ?? 0) + HhReadHelper.ReadAmount(rest);
        }
    }
}
