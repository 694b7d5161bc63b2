/*
 * Turns Winning Poker Network text hand histories into a HandParseResult. The text has no preflop
 * marker, so the first dealt-card or action line starts preflop. Each trimmed line is sent on by
 * its start, and the "------ Summary" line ends the streets and switches "Player" lines to the
 * summary reader. There, shown cards, the pot collected and each player's net win or loss are
 * read. A WPNStrokesReader supplies the cursor, and the result goes through HhReadHelper.Complete.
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
    /// Reads Winning Poker Network hand histories. Player lines start with "Player "; bets and
    /// raises are the chips added; an all-in ("allin") is left for Hand.Process to classify. The
    /// summary gives each player's net result. The text names no table size; its time carries no
    /// zone and is taken as UTC.
    /// <code>
    /// Game started at: 2020/6/1 12:0:0
    /// Game ID: 4001 0.01/0.02 (PRR) Aberdeen (Hold'em)
    /// Seat 1 is the button.
    /// Seat 1: Ann (2).
    /// Player Ann has small blind (0.01)
    /// Player Hero received card: [Ah]
    /// Player Ann raises (0.06)
    /// *** FLOP ***: [2c 3d 4h]
    /// ------ Summary ------
    /// Pot: 0.12. Rake 0
    /// *Player Ann shows: Pair of Aces [Ah 7c]. Bets: 0.06. Collects: 0.12. Wins: 0.06.
    /// Game ended at: 2020/6/1 12:1:0
    /// </code>
    /// </summary>
    public class WpnParser : IHHParser
    {
        /// <summary>
        /// The first two non-blank lines must be the start time and the game id, in that order; a
        /// one-line text never matches.
        /// </summary>
        public bool CanParse(StringBuilder hh, List<string> strokes)
        {
            var lines = strokes.Where(x => !string.IsNullOrWhiteSpace(x)).Take(2).ToList();
            return lines.Count == 2 && lines[0].StartsWith("Game started at:", StringComparison.Ordinal)
                   && lines[1].StartsWith("Game ID:", StringComparison.Ordinal);
        }

        public HandParseResult Parse(StringBuilder hh, List<string> strokes)
        {
            var reader = new WPNStrokesReader(strokes, new HandParseResult { Hh = hh, Room = Rooms.WinningPokerNetwork, HhFormatRoom = Rooms.WinningPokerNetwork });
            var result = reader.HandParseResult;
            bool inSummary = false;

            while (reader.MoveNext())
            {
                string line = reader.CurrentStroke.Trim();
                if (line.Length == 0)
                    continue;

                // "Game started at:" is 16 characters long. The rest is read as a date and given
                // no zone when converted to UTC.
                if (line.StartsWith("Game started at:", StringComparison.Ordinal))
                    result.DatePlayed = HhReadHelper.ToUtc(HhReadHelper.ReadDate(line.Substring(16)), null);
                else if (line.StartsWith("Game ID:", StringComparison.Ordinal))
                    ReadGameLine(line, result);
                else if (line.StartsWith("Seat ", StringComparison.Ordinal) && line.EndsWith(" is the button.", StringComparison.Ordinal))
                    result.ButtonSeatNmb = (int?)HhReadHelper.ReadLong(line);
                else if (line.StartsWith("Seat ", StringComparison.Ordinal))
                    HhReadHelper.ReadSeatInParentheses(reader, line, " (");
                else if (line.StartsWith("*** ", StringComparison.Ordinal))
                    ReadStreetLine(reader, line);
                else if (line.StartsWith("------ Summary", StringComparison.Ordinal))
                {
                    reader.EndStreets();
                    inSummary = true;
                }
                else if (line.StartsWith("Pot:", StringComparison.Ordinal))
                    result.Rake = HhReadHelper.ReadAmountAfter(line, "Rake ");
                else if (line.StartsWith("Player ", StringComparison.Ordinal) || line.StartsWith("*Player ", StringComparison.Ordinal))
                {
                    if (inSummary)
                        ReadSummaryLine(reader, line);
                    else
                        ReadPlayerLine(reader, line);
                }
            }

            return HhReadHelper.Complete(result);
        }

        public HandLightParseResult LightParse(StringBuilder hh, List<string> strokes) => HhReadHelper.ToLight(Parse(hh, strokes));

        public IHHParser Clone() => new WpnParser();

        /// <summary>
        /// "Game ID: 4001 0.01/0.02 (PRR) Aberdeen (Hold'em)"; tournaments name the tournament:
        /// "Game ID: 4002 10/20 Tournament #5001 Table 3 (Hold'em)".
        /// </summary>
        private static void ReadGameLine(string line, HandParseResult result)
        {
            // For the sample the words are "4001", "0.01/0.02", "(PRR)", "Aberdeen" and
            // "(Hold'em)". A first word that isn't a number makes long.Parse throw.
            var words = line.Substring(8).Trim().Split(' ');
            result.GameNumber = long.Parse(words[0]);
            var blinds = words.Length > 1 ? words[1].Split('/') : new string[0];
            if (blinds.Length == 2)
            {
                result.SBAmount = HhReadHelper.ReadAmount(blinds[0]);
                result.BBAmount = HhReadHelper.ReadAmount(blinds[1]);
            }

            // The game type is the text in the last parentheses, "Hold'em" in the sample.
            string game = HhReadHelper.Between(line, '(', ')', line.LastIndexOf('(')) ?? string.Empty;
            result.IsOmaha = game.Contains("Omaha");
            result.IsLimit = line.Contains("Fixed") || line.Contains(" FL ");
            result.IsPotLimit = line.Contains("Pot Limit") || line.Contains(" PL ");
            // Any of these markers makes the hand a tournament, but an id is set only when the
            // line names "Tournament #".
            result.IsTourney = line.Contains("Tournament") || line.Contains("(TRN)") || line.Contains("(MTT)") || line.Contains("(SNG)");
            if (result.IsTourney == true)
                result.TournamentInfo.TournamentId = (int?)HhReadHelper.ReadLongAfter(line, "Tournament #");

            // In the sample the name starts at the space after "0.01/0.02" and ends at the last "
            // (", which gives "(PRR) Aberdeen". The parenthesized tag is then cut to leave
            // "Aberdeen". A tournament line gives "Tournament #5001 Table 3".
            int nameStart = line.IndexOf(' ', line.IndexOf(words.Length > 1 ? words[1] : words[0], 8, StringComparison.Ordinal));
            int nameEnd = line.LastIndexOf(" (", StringComparison.Ordinal);
            string name = nameStart != -1 && nameEnd > nameStart ? line.Substring(nameStart, nameEnd - nameStart).Trim() : null;
            if (name != null && name.StartsWith("(", StringComparison.Ordinal))
                name = name.Substring(name.IndexOf(')') + 1).Trim();
            result.TableName = name;
        }

        /// <summary>
        /// "*** FLOP ***: [2c 3d 4h]", "*** TURN ***: [2c 3d 4h] [5s]", ...: the street's cards
        /// are in the last brackets.
        /// </summary>
        private static void ReadStreetLine(StrokesReader reader, string line)
        {
            // The street's cards are taken from the last brackets, so "[2c 3d 4h] [5s]" passes
            // "5s" to the turn.
            var cards = HhReadHelper.ReadCards(HhReadHelper.Between(line, '[', ']', Math.Max(0, line.LastIndexOf('['))));
            if (line.StartsWith("*** FLOP", StringComparison.Ordinal))
                reader.StartStreet(Streets.Flop, cards);
            else if (line.StartsWith("*** TURN", StringComparison.Ordinal))
                reader.StartStreet(Streets.Turn, cards);
            else if (line.StartsWith("*** RIVER", StringComparison.Ordinal))
                reader.StartStreet(Streets.River, cards);
        }

        private static void ReadPlayerLine(StrokesReader reader, string line)
        {
            var player = reader.ReadPlayer();
            if (player == null)
                return;

            // The WPN reader leaves the cursor on the nickname.
            string rest = reader.CurrentStroke.Substring(reader.Current.Index + player.Nickname.Length).Trim();
            // Each line has at most one amount, in parentheses, so "has small blind (0.01)" gives
            // the blind and "raises (0.06)" the chips added.
            double amount = HhReadHelper.ReadAmount(HhReadHelper.Between(rest, '(', ')') ?? string.Empty);

            if (rest.StartsWith("has small blind", StringComparison.Ordinal))
                reader.PostBlind(player, false, amount);
            else if (rest.StartsWith("has big blind", StringComparison.Ordinal))
                reader.PostBlind(player, true, amount);
            else if (rest.Contains(" ante (") || rest.StartsWith("has ante", StringComparison.Ordinal))
                reader.HandParseResult.Ante = amount;
            else if (rest.StartsWith("received card:", StringComparison.Ordinal))
            {
                // The hero's cards come one per line: "received card: [Ah]".
                var cards = (player.Cards ?? new List<Card>()).Concat(HhReadHelper.ReadCards(HhReadHelper.Between(rest, '[', ']'))).ToList();
                // The first dealt card starts preflop, since no marker does. Each new card is
                // added to those already set, so two lines "[Ah]" and "[Kd]" give both cards.
                if (reader.CurrentStreet == null)
                    reader.StartStreet(Streets.Preflop);
                reader.SetDealtCards(player, cards);
            }
            else if (rest.StartsWith("received a card", StringComparison.Ordinal))
            {
                if (reader.CurrentStreet == null)
                    reader.StartStreet(Streets.Preflop);
            }
            else
            {
                if (reader.CurrentStreet == null)
                    reader.StartStreet(Streets.Preflop);
                if (rest.StartsWith("folds", StringComparison.Ordinal))
                    reader.AddAction(player, ActionTypes.Fold);
                else if (rest.StartsWith("checks", StringComparison.Ordinal))
                    reader.AddAction(player, ActionTypes.Check);
                else if (rest.StartsWith("calls", StringComparison.Ordinal))
                    reader.AddAction(player, ActionTypes.Call, amount);
                else if (rest.StartsWith("bets", StringComparison.Ordinal))
                    reader.AddAction(player, ActionTypes.Bet, amount);
                else if (rest.StartsWith("raises", StringComparison.Ordinal))
                    reader.AddAction(player, ActionTypes.Raise, amount);
                else if (rest.StartsWith("allin", StringComparison.Ordinal))
                    reader.AddAction(player, null, amount, true);
            }
        }

        /// <summary>
        /// "*Player Ann shows: Pair of Aces [Ah 7c]. Bets: 0.06. Collects: 0.12. Wins: 0.06." or
        /// "... Loses: 0.06."; the star marks the winner.
        /// </summary>
        private static void ReadSummaryLine(StrokesReader reader, string line)
        {
            var player = reader.ReadPlayer();
            if (player == null)
                return;

            int shows = line.IndexOf(" shows", StringComparison.Ordinal);
            int bets = line.IndexOf("Bets:", StringComparison.Ordinal);
            // Cards are read only when " shows" comes before "Bets:", so the brackets searched
            // belong to the shown hand.
            if (shows != -1 && (bets == -1 || shows < bets))
            {
                var cards = HhReadHelper.ReadCards(HhReadHelper.Between(line, '[', ']', shows));
                if (cards.Count > 0)
                    player.Cards = cards;
            }

            // Collects overwrites rather than adds, since the summary gives one total per player:
            // the sample sets 0.12.
            if (line.Contains("Collects:"))
                player.PotWonAtSd = HhReadHelper.ReadAmountAfter(line, "Collects:");
            // "Wins: 0.06." is stored as +0.06 and "Loses: 0.06." as -0.06. A line with neither
            // leaves AmountWonInHand unchanged.
            if (line.Contains("Wins:"))
                player.AmountWonInHand = HhReadHelper.ReadAmountAfter(line, "Wins:");
            else if (line.Contains("Loses:"))
                player.AmountWonInHand = -HhReadHelper.ReadAmountAfter(line, "Loses:");
        }
    }
}
