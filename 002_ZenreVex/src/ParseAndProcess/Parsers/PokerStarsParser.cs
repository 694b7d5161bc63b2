/*
 * Turns PokerStars-format text, including histories that other rooms' converters write in that
 * format, into a HandParseResult. Parse expects a fixed opening: the header, then the table line,
 * then the consecutive seat lines. After that one loop sends each remaining line to a street
 * handler, an action handler or a summary handler. A StrokesReader carries the line cursor, the
 * current street and the result, which all the static helpers share. The table name can switch the
 * reported room to the converted one. A hand with no big blind amount is rejected at the end.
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
    /// Reads PokerStars hand histories, and the PokerStars-format histories that converters
    /// (PlanetConverter) write for other rooms; those name the room in the table name ("GG_...").
    /// <code>
    /// PokerStars Hand #2001: Hold'em No Limit ($0.01/$0.02 USD) - 2020/01/01 12:00:00 ET
    /// Table 'Alpha' 6-max Seat #3 is the button
    /// Seat 1: Ann ($2.00 in chips)
    /// Ann: posts small blind $0.01
    /// *** HOLE CARDS ***
    /// Dealt to Hero [Ah Kd]
    /// Hero: raises $0.04 to $0.06
    /// *** FLOP *** [2c 3d 4h]
    /// Uncalled bet ($0.08) returned to Hero
    /// Hero collected $0.12 from pot
    /// *** SUMMARY ***
    /// Total pot $0.12 | Rake $0
    /// </code>
    /// </summary>
    public class PokerStarsParser : IHHParser
    {
        /// <summary>
        /// Accepts text whose first non-blank line starts with "PokerStars " and names a "Hand #"
        /// or "Game #". The hh builder is not read.
        /// </summary>
        public bool CanParse(StringBuilder hh, List<string> strokes)
        {
            // The byte-order mark is trimmed so that files saved with one still match the ordinal
            // prefix test.
            string first = strokes.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x))?.TrimStart('\uFEFF');
            return first != null && first.StartsWith("PokerStars ", StringComparison.Ordinal)
                   && (first.Contains("Hand #") || first.Contains("Game #"));
        }

        public HandParseResult Parse(StringBuilder hh, List<string> strokes)
        {
            // Room and HhFormatRoom both start as PokerStars; ReadTable may later change Room for
            // converted histories, while HhFormatRoom keeps naming the text format.
            var reader = new StrokesReader(strokes, new HandParseResult { Hh = hh, Room = Rooms.PokerStars, HhFormatRoom = Rooms.PokerStars });
            var result = reader.HandParseResult;

            // The header has to be the first line the reader yields, and no line at all throws.
            if (!reader.MoveNextNotEmpty())
                throw new FormatException("Empty hand history");
            ReadHeader(reader.CurrentStroke.TrimStart('\uFEFF'), result);

            // The table line has to come directly after the header; any other line there throws.
            if (!reader.MoveNextNotEmpty() || !reader.CurrentStartsWith("Table '"))
                throw new FormatException("No table line");
            ReadTable(reader.CurrentStroke, result);

            // Reading stops at the first line that doesn't start with "Seat ". That line stays
            // current, so the loop below starts on it rather than skipping it.
            while (reader.MoveNext() && reader.CurrentStartsWith("Seat "))
                ReadSeat(reader);
            // ReadSeat quietly skips seat lines it can't split, so a hand whose seat lines were
            // all unusable ends up here.
            if (result.PlayersParseData.Count == 0)
                throw new FormatException("No seats");
            HhReadHelper.SortPlayersBySeat(result);

            // Once set by the summary marker this stays true, because ReadStreetLine's false for
            // later markers is OR-ed in.
            bool inSummary = false;
            for (; reader.HasCurrent; reader.MoveNext())
            {
                // Only the end is trimmed, so every prefix below is tested against the line's true
                // start.
                string line = reader.CurrentStroke.TrimEnd();
                if (line.StartsWith("*** ", StringComparison.Ordinal))
                {
                    inSummary |= ReadStreetLine(reader, line);
                    continue;
                }

                if (inSummary)
                    ReadSummaryLine(reader, line);
                else
                    ReadLine(reader, line);
            }

            // Rejects the hand after all lines are read when no big blind amount was set, e.g. a
            // header without "a/b" stakes.
            if (result.BBAmount == null)
                throw new FormatException("No big blind");
            return result;
        }

        /// <summary>
        /// The light result is made from a full Parse, so it fails on the same input that Parse
        /// fails on.
        /// </summary>
        public HandLightParseResult LightParse(StringBuilder hh, List<string> strokes) => HhReadHelper.ToLight(Parse(hh, strokes));

        /// <summary>
        /// The parser keeps no per-hand state (all helpers are static), so a fresh instance is a
        /// full copy.
        /// </summary>
        public IHHParser Clone() => new PokerStarsParser();

        /// <summary>
        /// Sets the game flags by substring tests. For example, "Hold'em No Limit" leaves IsLimit
        /// false because "No Limit" is excluded, while "Hold'em Limit" sets it.
        /// </summary>
        private static void ReadHeader(string line, HandParseResult result)
        {
            // In the sample header the number after "#" is 2001. A header with no number there
            // throws.
            result.GameNumber = HhReadHelper.ReadLongAfter(line, "#") ?? throw new FormatException("No hand number");
            result.IsZoom = line.Contains(" Zoom ");
            result.IsOmaha = line.Contains("Omaha");
            result.IsPotLimit = line.Contains("Pot Limit");
            result.IsLimit = line.Contains(" Limit") && !line.Contains("No Limit") && !line.Contains("Pot Limit");
            result.IsCap = line.Contains(" Cap ");
            result.IsTourney = line.Contains(": Tournament #");

            // The stakes or the level's blinds in parentheses: "($0.01/$0.02 USD)", "(15/30)".
            int dateDash = line.LastIndexOf(" - ", StringComparison.Ordinal);
            // Cutting at the last " - " keeps the date part out of the parenthesis search. In the
            // sample, "($0.01/$0.02 USD)" is left as the last parentheses.
            string stakes = dateDash > 0 ? line.Substring(0, dateDash) : line;
            // The last "(" before the date is used, so a tournament header's level blinds
            // "(10/20)" are found after any earlier parentheses.
            string blinds = HhReadHelper.Between(stakes, '(', ')', stakes.LastIndexOf('('));
            if (blinds != null && blinds.Contains("/"))
            {
                // For "$0.01/$0.02 USD" the split gives "$0.01" for the small blind and "$0.02
                // USD" for the big blind. A third part, if present, is not read.
                var parts = blinds.Split('/');
                result.SBAmount = HhReadHelper.ReadAmount(parts[0]);
                result.BBAmount = HhReadHelper.ReadAmount(parts[1]);
                // Only cash games take their currency from the stakes; a tournament takes it from
                // the buy-in in ReadTournament.
                if (result.IsTourney != true)
                    result.Currency = HhReadHelper.ReadCurrency(blinds);
            }

            // Play money is used only as a fallback when the stakes gave no currency.
            if (result.IsTourney == true)
                ReadTournament(line, result.TournamentInfo);
            else if (result.Currency == null && line.Contains("Play Money"))
                result.Currency = Currencies.PlayMoney;

            // The time is the last one written; a second one in brackets is the ET time.
            string date = HhReadHelper.Between(line, '[', ']', line.LastIndexOf(" - ", StringComparison.Ordinal))
                          ?? line.Substring(line.LastIndexOf(" - ", StringComparison.Ordinal) + 3);
            // The pattern allows one-digit month, day and hour, e.g. "2020/1/1 9:00:00". The zone
            // text after the time is left to ReadDateWithZone.
            result.DatePlayed = HhReadHelper.ReadDateWithZone(date, "yyyy/M/d H:mm:ss");
        }

        /// <summary>
        /// "Tournament #858085477, $193.52+$6.48 USD Hold'em ...": id, buy-in and fee; a bounty
        /// tournament has three parts ("$10+$1+$1": prize pool, bounty, fee), the bounty counted in
        /// the buy-in. "Freeroll" costs nothing; FPP tournaments are paid in points.
        /// </summary>
        private static void ReadTournament(string line, TournamentInfoParsed info)
        {
            // The id is the number after "Tournament #", e.g. 858085477 in the summary example.
            info.TournamentId = (int?)HhReadHelper.ReadLongAfter(line, "Tournament #");
            // The buy-in text starts just after the comma that follows the tournament id.
            int start = line.IndexOf(',', line.IndexOf("Tournament #", StringComparison.Ordinal)) + 1;
            // It ends at the first capital H or O, the start of "Hold'em" or "Omaha". So ",
            // $193.52+$6.48 USD Hold'em" yields "$193.52+$6.48 USD".
            int end = line.IndexOfAny(new[] { 'H', 'O' }, start);
            // With no such letter the buy-in text is empty.
            string buyIn = end > start ? line.Substring(start, end - start).Trim() : string.Empty;

            if (buyIn.StartsWith("Freeroll", StringComparison.Ordinal))
            {
                info.BuyIn = 0;
                info.Rake = 0;
                return;
            }

            var parts = buyIn.Split('+').Select(x => HhReadHelper.ReadAmount(x)).ToList();
            // Every part but the last counts as buy-in and the last as the fee: "$10+$1+$1" gives
            // BuyIn 11 and Rake 1, while "$193.52+$6.48" gives 193.52 and 6.48. A single part is
            // the whole buy-in with Rake 0.
            info.BuyIn = parts.Count > 1 ? parts.Take(parts.Count - 1).Sum() : parts.FirstOrDefault();
            info.Rake = parts.Count > 1 ? parts.Last() : 0;
            info.HasBounty = parts.Count > 2;
            // FPP and SC buy-ins are recorded as points; any other buy-in gets the currency read
            // from its text.
            info.Currency = buyIn.Contains("FPP") || buyIn.Contains("SC") ? Currencies.Points : HhReadHelper.ReadCurrency(buyIn);
        }

        /// <summary>
        /// "Table 'Alpha' 6-max Seat #3 is the button"; a tournament's table is "'id number'".
        /// </summary>
        private static void ReadTable(string line, HandParseResult result)
        {
            // The name runs from index 7, just after "Table '", to the last apostrophe, so an
            // apostrophe inside the name is kept. In "Table 'Alpha' 6-max ..." the quote closes at
            // 12, giving "Alpha".
            int close = line.LastIndexOf('\'');
            result.TableName = line.Substring(7, Math.Max(0, close - 7));
            // "-max" is searched only after the closing quote, so a name like "'6-max fun'" can't
            // set the size; the number read there is 6 in the sample.
            if (line.IndexOf("-max", close, StringComparison.Ordinal) != -1)
                result.TableSize = (int?)HhReadHelper.ReadLong(line, close);
            result.ButtonSeatNmb = (int?)HhReadHelper.ReadLongAfter(line, "Seat #");
            if (line.Contains("(Play Money)") && result.IsTourney != true)
                result.Currency = Currencies.PlayMoney;
            if (result.IsTourney == true)
            {
                // A tournament table name such as "858085477 1" ends in the table number, here 1;
                // a last word that isn't a number leaves TableNumber unset.
                int space = result.TableName.LastIndexOf(' ');
                if (space != -1 && int.TryParse(result.TableName.Substring(space + 1), out int tableNumber))
                    result.TableNumber = tableNumber;
            }

            // A converter-marked table name such as "GG_..." moves Room to that room and records
            // the converter; a name that maps to PokerStars changes nothing.
            var convertedFrom = PlanetConverterHelper.ReadRoomConvertedFrom(result.TableName);
            if (convertedFrom.HasValue && convertedFrom.Value != Rooms.PokerStars)
            {
                result.Room = convertedFrom.Value;
                result.Converter = HhConverters.PlanetConverter;
            }
        }

        /// <summary>
        /// "Seat 1: Ann ($2.00 in chips)", optionally ", $2 bounty" inside and "is sitting out"
        /// after.
        /// </summary>
        private static void ReadSeat(StrokesReader reader)
        {
            // In "Seat 1: Ann ($2.00 in chips)" the colon is at 6 and the last " (" before " in
            // chips" opens the stack, so the nickname "Ann" may itself contain " (".
            string line = reader.CurrentStroke;
            int colon = line.IndexOf(": ", StringComparison.Ordinal);
            int chips = line.IndexOf(" in chips", StringComparison.Ordinal);
            int open = chips == -1 ? -1 : line.LastIndexOf(" (", chips, StringComparison.Ordinal);
            // Lines without ": " or without a stack parenthesis after it add no player.
            if (colon == -1 || open <= colon)
                return;

            reader.AddPlayer(new PlayerParsedData
            {
                SeatNmb = (int)(HhReadHelper.ReadLong(line, 5) ?? 0),
                Nickname = line.Substring(colon + 2, open - colon - 2),
                Stacksize = HhReadHelper.ReadAmount(line, open),
                IsSittingOut = line.IndexOf("is sitting out", chips, StringComparison.Ordinal) != -1
                               || line.IndexOf("out of hand", chips, StringComparison.Ordinal) != -1
            });
        }

        /// <summary>
        /// A "*** ... ***" line: starts a street, or the showdown or summary. True for the summary.
        /// </summary>
        private static bool ReadStreetLine(StrokesReader reader, string line)
        {
            var result = reader.HandParseResult;
            // Actions before this marker, such as blinds and antes, come before any street is
            // started here.
            if (line.StartsWith("*** HOLE CARDS", StringComparison.Ordinal))
            {
                reader.StartStreet(Streets.Preflop);
                return false;
            }

            if (line.StartsWith("*** SUMMARY", StringComparison.Ordinal))
            {
                reader.EndStreets();
                return true;
            }

            // The showdown ends street reading but not the summary, so later "shows" and
            // "collected" lines are still read as actions and results.
            if (line.StartsWith("*** SHOW DOWN", StringComparison.Ordinal) || line.Contains("SHOWDOWN"))
            {
                reader.EndStreets();
                return false;
            }

            // Run it twice: "*** FIRST FLOP ***", "*** SECOND FLOP ***"; the first board is kept.
            if (line.StartsWith("*** FIRST", StringComparison.Ordinal) || line.StartsWith("*** SECOND", StringComparison.Ordinal))
            {
                // Both boards mark the hand, but only the second ends the streets, so the streets
                // after it are not started from this parser's code.
                result.ContainsRunItTwice = true;
                if (line.StartsWith("*** SECOND", StringComparison.Ordinal))
                {
                    reader.EndStreets();
                    return false;
                }
            }

            // FLOP is tested first, so "*** FIRST FLOP ***" starts the flop. Markers naming no
            // street leave the state as it is.
            Streets? street = line.Contains("FLOP") ? Streets.Flop : line.Contains("TURN") ? Streets.Turn : line.Contains("RIVER") ? Streets.River : (Streets?)null;
            if (street == null)
                return false;

            // The cards of this street are in the last brackets: "[2c 3d 4h] [5s]".
            var cards = HhReadHelper.ReadCards(HhReadHelper.Between(line, '[', ']', line.LastIndexOf('[')));
            // For "*** TURN *** [2c 3d 4h] [5s]" only "5s" goes to the new street, because the
            // last brackets hold that street's own cards.
            reader.StartStreet(street.Value, cards);
            return false;
        }

        private static void ReadLine(StrokesReader reader, string line)
        {
            var result = reader.HandParseResult;

            if (line.StartsWith("Dealt to ", StringComparison.Ordinal))
            {
                // The cursor is moved past "Dealt to " so ReadPlayer matches the nickname from
                // there, and the cards' brackets are searched from the reader's position rather
                // than the line start.
                reader.Current.Skip("Dealt to ".Length);
                var dealt = reader.ReadPlayer();
                if (dealt != null)
                    reader.SetDealtCards(dealt, HhReadHelper.ReadCards(HhReadHelper.Between(line, '[', ']', reader.Current.Index)));
                return;
            }

            if (line.StartsWith("Uncalled bet (", StringComparison.Ordinal))
            {
                // The nickname is everything after " returned to ". The first amount in the line,
                // "($0.08)" in the sample, is added, so several returns to one player add up.
                var returnedTo = reader.FindPlayer(line.Substring(line.IndexOf(" returned to ", StringComparison.Ordinal) + " returned to ".Length));
                if (returnedTo != null)
                    returnedTo.ReturnedBet = (returnedTo.ReturnedBet ?? 0) + HhReadHelper.ReadAmount(line);
                return;
            }

            // Lines that don't begin with a known player, such as chat or table messages, are
            // ignored.
            var playerStroke = reader.ReadPlayerStroke();
            if (playerStroke == null)
                return;
            var player = playerStroke.Player;
            var current = reader.Current;

            // Without ": " after the nickname the line is a result line like "Ann collected ...".
            if (!current.Next(": "))
            {
                ReadPlayerResultLine(playerStroke, line.Substring(current.Index));
                return;
            }

            current.Skip(2);
            string rest = line.Substring(current.Index);
            // The all-in flag is read once from the whole remainder and passed only with calls,
            // bets and raises.
            bool isAllin = rest.Contains("and is all-in");

            // Posting both blinds only sets the two flags; no amount goes through PostBlind.
            if (rest.StartsWith("posts small & big blinds", StringComparison.Ordinal))
            {
                player.PostedSmallBlindOutOfQueue = true;
                player.PostedBigBlindOutOfQueue = true;
            }
            else if (rest.StartsWith("posts small blind", StringComparison.Ordinal))
                reader.PostBlind(player, false, HhReadHelper.ReadAmount(rest));
            else if (rest.StartsWith("posts big blind", StringComparison.Ordinal))
                reader.PostBlind(player, true, HhReadHelper.ReadAmount(rest));
            else if (rest.StartsWith("posts the ante", StringComparison.Ordinal))
                playerStroke.ReadAnte();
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
                ShowCards(player, rest);
        }

        /// <summary>
        /// Lines about a player without a colon: winnings, tournament places, prizes, bounties and
        /// rebuys.
        /// </summary>
        private static void ReadPlayerResultLine(PlayerStrokeReader playerStroke, string rest)
        {
            // Each prefix here starts with a space because rest begins right after the nickname.
            var player = playerStroke.Player;
            if (rest.StartsWith(" collected ", StringComparison.Ordinal))
                playerStroke.ReadPotWonAtSd();
            else if (rest.StartsWith(" finished the tournament in ", StringComparison.Ordinal))
            {
                playerStroke.ReadTournamentPlace();
                // A place line may also name the prize after " received ".
                if (rest.Contains(" received "))
                    playerStroke.MoveAfter(" received ").ReadPrize();
            }
            else if (rest.StartsWith(" wins the tournament", StringComparison.Ordinal))
            {
                player.TournamentInfo.Place = 1;
                player.TournamentInfo.LeftTournament = true;
                if (rest.Contains(" receives "))
                    playerStroke.MoveAfter(" receives ").ReadPrize();
            }
            else if (rest.StartsWith(" wins ", StringComparison.Ordinal) && rest.Contains(" for eliminating "))
                playerStroke.ReadBounty();
            else if (rest.StartsWith(" re-buys ", StringComparison.Ordinal))
            {
                // Every re-buy line adds one to the count; the amount is added only when " for "
                // gives one.
                player.TournamentInfo.RebuysCount++;
                if (rest.Contains(" for "))
                    player.TournamentInfo.RebuyAmount += HhReadHelper.ReadAmountAfter(rest, " for ");
            }
        }

        private static void ReadSummaryLine(StrokesReader reader, string line)
        {
            var result = reader.HandParseResult;
            // In "Total pot $0.12 | Rake $0" the rake is read from "$0" after "Rake ".
            if (line.StartsWith("Total pot", StringComparison.Ordinal))
            {
                result.Rake = HhReadHelper.ReadAmountAfter(line, "Rake ");
                return;
            }

            // "Seat 2: Bob (big blind) showed [Jc 7c] and won ($4.93) with ..."
            if (line.StartsWith("Seat ", StringComparison.Ordinal) && line.Contains(" showed ["))
            {
                int colon = line.IndexOf(": ", StringComparison.Ordinal);
                if (colon == -1)
                    return;
                // The cursor is set just past "Seat 2: " so ReadPlayer matches the nickname there.
                reader.Current.SkipTo(colon + 2);
                var player = reader.ReadPlayer();
                // Cards already taken from a "shows" line are kept; the summary only fills in
                // players still without cards.
                if (player != null && player.Cards == null)
                    ShowCards(player, line.Substring(line.IndexOf(" showed [", StringComparison.Ordinal)));
            }
        }

        /// <summary>
        /// Cards come from the first brackets in the text; empty brackets leave any earlier cards
        /// in place.
        /// </summary>
        private static void ShowCards(PlayerParsedData player, string text)
        {
            var cards = HhReadHelper.ReadCards(HhReadHelper.Between(text, '[', ']'));
            if (cards.Count > 0)
                player.Cards = cards;
        }
    }
}
