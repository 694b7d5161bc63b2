/*
 * Reads one Pacific hand history into a HandParseResult, line by line, through a
 * PacificStrokesReader that holds the current line, the player lookup and the street state. Parse
 * sorts each trimmed line by its shape and sends it to the header, table, seat, street or player
 * readers, all of which write into the same result object. The first "** Summary" line sets a flag
 * that stays set; after it, only "collected" and "shows" lines are read. Once the loop ends,
 * stakes come from the kept blinds line if no big blind was set, a hand with no seats or no big
 * blind throws FormatException, and the players are sorted by seat.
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
    /// Reads Pacific (888poker) hand histories. Bets and raises are written as the chips the
    /// player adds ("raises [$0.06]"); Hand.Process turns raises into totals. The time carries no
    /// zone and is taken as UTC.
    /// <code>
    /// #Game No : 3001
    /// ***** 888poker Hand History for Game 3001 *****
    /// $0.01/$0.02 Blinds No Limit Holdem - *** 01 06 2020 12:00:00
    /// Table Aberdeen 6 Max (Real Money)
    /// Seat 1 is the button
    /// Total number of players : 3
    /// Seat 1: Ann ( $2 )
    /// Ann posts small blind [$0.01]
    /// ** Dealing down cards **
    /// Dealt to Hero [ Ah, Kd ]
    /// Ann raises [$0.06]
    /// ** Dealing flop ** [ 2c, 3d, 4h ]
    /// ** Summary **
    /// Ann collected [ $0.12 ]
    /// </code>
    /// </summary>
    public class PacificParser : IHHParser
    {
        /// <summary>
        /// Used twice: CanParse looks for these phrases in the opening lines, and Parse takes the
        /// game number from whichever line holds one of them.
        /// </summary>
        private static readonly string[] Markers = { "888poker Hand History for Game", "888.es Hand History for Game", "Pacific Poker Hand History for Game", "Cassava Hand History for Game" };

        public bool CanParse(StringBuilder hh, List<string> strokes)
        {
            // Only the first three lines count, and the match is case-sensitive, so a marker
            // phrase further down does not make the text parseable here.
            return strokes.Take(3).Any(line => Markers.Any(line.Contains));
        }

        public HandParseResult Parse(StringBuilder hh, List<string> strokes)
        {
            var reader = new PacificStrokesReader(strokes, new HandParseResult { Hh = hh, Room = Rooms.Pacific, HhFormatRoom = Rooms.Pacific });
            var result = reader.HandParseResult;
            string blindsLine = null;
            bool inSummary = false;

            while (reader.MoveNext())
            {
                string line = reader.CurrentStroke.Trim();
                if (line.Length == 0)
                    continue;

                // The read starts at "Game" so the digits in "888poker" are not taken as the
                // number; in the example, 3001 comes from either header line. When the line yields
                // no number, ?? keeps the number already read.
                if (line.StartsWith("#Game No", StringComparison.Ordinal) || Markers.Any(line.Contains))
                    result.GameNumber = HhReadHelper.ReadLong(line, line.IndexOf("Game", StringComparison.Ordinal)) ?? result.GameNumber;
                else if (line.Contains(" Blinds ") && line.Contains(" - *** "))
                {
                    // Kept so stakes can be worked out after the loop when no post set the big
                    // blind.
                    blindsLine = line;
                    ReadGameLine(line, result);
                }
                else if (line.StartsWith("Table ", StringComparison.Ordinal) || line.StartsWith("Tournament #", StringComparison.Ordinal))
                    ReadTable(line, result);
                else if (line.EndsWith(" is the button", StringComparison.Ordinal) && line.StartsWith("Seat ", StringComparison.Ordinal))
                    result.ButtonSeatNmb = (int?)HhReadHelper.ReadLong(line);
                else if (line.StartsWith("Total number of players", StringComparison.Ordinal))
                {
                }
                else if (line.StartsWith("Seat ", StringComparison.Ordinal) && line.Contains(": ") && line.EndsWith(")", StringComparison.Ordinal))
                    HhReadHelper.ReadSeatInParentheses(reader, line);
                else if (line.StartsWith("** ", StringComparison.Ordinal))
                    inSummary |= ReadStreetLine(reader, line);
                else if (!inSummary || line.Contains(" collected ") || line.Contains(" shows "))
                    ReadPlayerLine(reader, line);
            }

            if (result.PlayersParseData.Count == 0)
                throw new FormatException("No seats");
            // Fallback: "$0.01/$0.02 Blinds ..." is cut before " Blinds" to "$0.01/$0.02", then
            // split into 0.01 and 0.02. With no slash, BBAmount stays null, and the check below
            // throws.
            if (result.BBAmount == null && blindsLine != null)
            {
                var blinds = blindsLine.Substring(0, blindsLine.IndexOf(" Blinds", StringComparison.Ordinal)).Split('/');
                result.SBAmount = HhReadHelper.ReadAmount(blinds[0]);
                result.BBAmount = blinds.Length > 1 ? HhReadHelper.ReadAmount(blinds[1]) : (double?)null;
            }

            if (result.BBAmount == null)
                throw new FormatException("No big blind");
            HhReadHelper.SortPlayersBySeat(result);
            return result;
        }

        /// <summary>
        /// The light result is built from a full parse, so it fails on the same inputs as Parse.
        /// </summary>
        public HandLightParseResult LightParse(StringBuilder hh, List<string> strokes) => HhReadHelper.ToLight(Parse(hh, strokes));

        /// <summary>
        /// The parser keeps no fields, so a fresh instance serves as a clone.
        /// </summary>
        public IHHParser Clone() => new PacificParser();

        /// <summary>
        /// "$0.01/$0.02 Blinds No Limit Holdem - *** 01 06 2020 12:00:00"; the blinds themselves are
        /// taken from the posts.
        /// </summary>
        private static void ReadGameLine(string line, HandParseResult result)
        {
            // The text before " - *** ", for example "$0.01/$0.02 Blinds No Limit Holdem", holds
            // the game type and the stakes.
            string game = line.Substring(0, line.IndexOf(" - *** ", StringComparison.Ordinal));
            result.IsOmaha = game.Contains("Omaha");
            result.IsPotLimit = game.Contains("Pot Limit");
            // Any " Limit" counts as fixed limit unless it is part of "No Limit" or "Pot Limit",
            // so "No Limit Holdem" gives false.
            result.IsLimit = game.Contains("Fix Limit") || game.Contains("Fixed Limit") || (game.Contains(" Limit") && !game.Contains("No Limit") && !game.Contains("Pot Limit"));
            result.Currency = HhReadHelper.ReadCurrency(game.Substring(0, game.IndexOf(" Blinds", StringComparison.Ordinal)));
            // The +7 skips the seven characters of " - *** ", leaving "01 06 2020 12:00:00". No
            // offset is passed, so the time is treated as UTC.
            string date = line.Substring(line.IndexOf(" - *** ", StringComparison.Ordinal) + 7);
            result.DatePlayed = HhReadHelper.ToUtc(HhReadHelper.ReadDate(date, "dd MM yyyy HH:mm:ss"), null);
        }

        /// <summary>
        /// "Table Aberdeen 6 Max (Real Money)", or for tournaments
        /// "Tournament #70001 $1 + $0.10 - Table #2 9 Max (Real Money)".
        /// </summary>
        private static void ReadTable(string line, HandParseResult result)
        {
            // In "Table Aberdeen 6 Max (Real Money)", the text before " Max" is "Table Aberdeen
            // 6", and the word after its last space gives a TableSize of 6. Without " Max", the
            // size stays unset.
            int max = line.LastIndexOf(" Max", StringComparison.Ordinal);
            string beforeMax = max == -1 ? line : line.Substring(0, max);
            int sizeStart = beforeMax.LastIndexOf(' ');
            if (max != -1 && int.TryParse(beforeMax.Substring(sizeStart + 1), out int tableSize))
                result.TableSize = tableSize;
            result.IsZoom = line.Contains("Snap");

            if (line.StartsWith("Tournament #", StringComparison.Ordinal))
            {
                result.IsTourney = true;
                // The hand-level currency is cleared; the buy-in currency is set on TournamentInfo
                // below.
                result.Currency = null;
                var info = result.TournamentInfo;
                info.TournamentId = (int?)HhReadHelper.ReadLong(line);
                int tableIndex = line.IndexOf(" - Table #", StringComparison.Ordinal);
                // For "Tournament #70001 $1 + $0.10 - Table #2 ...", this takes "#70001 $1 +
                // $0.10"; the next line drops the id, leaving "$1 + $0.10", which splits into a
                // BuyIn of 1 and a Rake of 0.10. Without " - Table #", Math.Max makes the length
                // zero, so the buy-in text is empty.
                string buyIn = line.Substring(line.IndexOf(' ') + 1, Math.Max(0, tableIndex - line.IndexOf(' ') - 1));
                buyIn = buyIn.Substring(buyIn.IndexOf(' ') + 1);
                var parts = buyIn.Split('+');
                info.BuyIn = HhReadHelper.ReadAmount(parts[0]);
                info.Rake = parts.Length > 1 ? HhReadHelper.ReadAmount(parts[1]) : 0;
                info.Currency = HhReadHelper.ReadCurrency(buyIn);
                if (tableIndex != -1)
                {
                    result.TableNumber = (int?)HhReadHelper.ReadLong(line, tableIndex);
                    // The name joins the tournament id and table number, as in "70001 2".
                    result.TableName = $"{info.TournamentId} {result.TableNumber}";
                }
            }
            else
            {
                result.IsTourney = false;
                // The name runs from character 6, just past "Table ", up to the space before the
                // size, giving "Aberdeen". When no such space exists, it runs to the end of
                // beforeMax.
                result.TableName = sizeStart > 6 ? beforeMax.Substring(6, sizeStart - 6) : beforeMax.Substring(6);
            }
        }

        /// <summary>
        /// "** Dealing down cards **", "** Dealing flop ** [ 2c, 3d, 4h ]", ..., "** Summary **";
        /// true for the summary.
        /// </summary>
        private static bool ReadStreetLine(StrokesReader reader, string line)
        {
            // Lower-casing lets "Dealing flop" and "Dealing Flop" both match.
            string lower = line.ToLowerInvariant();
            if (lower.StartsWith("** dealing down cards", StringComparison.Ordinal))
                reader.StartStreet(Streets.Preflop);
            else if (lower.StartsWith("** dealing flop", StringComparison.Ordinal))
                reader.StartStreet(Streets.Flop, HhReadHelper.ReadCards(HhReadHelper.Between(line, '[', ']')));
            else if (lower.StartsWith("** dealing turn", StringComparison.Ordinal))
                reader.StartStreet(Streets.Turn, HhReadHelper.ReadCards(HhReadHelper.Between(line, '[', ']')));
            else if (lower.StartsWith("** dealing river", StringComparison.Ordinal))
                reader.StartStreet(Streets.River, HhReadHelper.ReadCards(HhReadHelper.Between(line, '[', ']')));
            else if (lower.StartsWith("** summary", StringComparison.Ordinal))
            {
                // The summary closes the street sequence; returning true is what sets inSummary in
                // Parse.
                reader.EndStreets();
                return true;
            }

            // Other "** " lines are ignored.
            return false;
        }

        private static void ReadPlayerLine(StrokesReader reader, string line)
        {
            // Hole-card lines such as "Dealt to Hero [ Ah, Kd ]" are handled first and need no
            // action parsing.
            if (HhReadHelper.ReadDealtCards(reader, line))
                return;

            // Read before ReadPlayer runs, so the check below sees the big-blind state as it stood
            // before this line was read.
            bool bigBlindKnown = reader.HandParseResult.BBAmount.HasValue;
            var player = reader.ReadPlayer();
            if (player == null)
                return;

            // The nickname is cut off, so "Ann raises [$0.06]" leaves "raises [$0.06]". Math.Min
            // guards against a line shorter than the name.
            string rest = line.Substring(Math.Min(line.Length, player.Nickname.Length)).Trim();
            // The reader itself takes the big blind of a player the seats did not list.
            if (!bigBlindKnown && player.PostedBigBlind == true && rest.StartsWith("posts big blind", StringComparison.Ordinal))
                return;

            // The amount sits between the brackets, so "[$0.06]" gives 0.06. With no brackets, an
            // empty string is passed instead of null.
            double amount = HhReadHelper.ReadAmount(HhReadHelper.Between(rest, '[', ']') ?? string.Empty);
            bool isAllin = rest.Contains("all-in") || rest.Contains("all in");

            if (rest.StartsWith("posts small blind", StringComparison.Ordinal))
                reader.PostBlind(player, false, amount);
            else if (rest.StartsWith("posts big blind", StringComparison.Ordinal))
                reader.PostBlind(player, true, amount);
            else if (rest.StartsWith("posts dead big blind", StringComparison.Ordinal))
            {
                // Only the flag is set; a dead big blind records no amount.
                player.PostedBigBlindOutOfQueue = true;
            }
            else if (rest.StartsWith("posts ante", StringComparison.Ordinal))
                reader.HandParseResult.Ante = amount;
            else if (rest.StartsWith("folds", StringComparison.Ordinal))
                reader.AddAction(player, ActionTypes.Fold);
            else if (rest.StartsWith("checks", StringComparison.Ordinal))
                reader.AddAction(player, ActionTypes.Check);
            else if (rest.StartsWith("calls", StringComparison.Ordinal))
                reader.AddAction(player, ActionTypes.Call, amount, isAllin);
            else if (rest.StartsWith("bets", StringComparison.Ordinal))
                reader.AddAction(player, ActionTypes.Bet, amount, isAllin);
            else if (rest.StartsWith("raises", StringComparison.Ordinal))
                reader.AddAction(player, ActionTypes.Raise, amount, isAllin);
            else if (rest.StartsWith("collected", StringComparison.Ordinal))
                player.PotWonAtSd = (player.PotWonAtSd ?? 0) + amount;
            else if (rest.StartsWith("shows", StringComparison.Ordinal))
            {
                var cards = HhReadHelper.ReadCards(HhReadHelper.Between(rest, '[', ']'));
                // Known cards are replaced only when the show line actually held some.
                if (cards.Count > 0)
                    player.Cards = cards;
            }
        }
    }
}
