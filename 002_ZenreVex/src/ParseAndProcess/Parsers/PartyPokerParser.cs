/*
 * Reads one PartyPoker hand history into a HandParseResult through a StrokesReader, sending each
 * trimmed line by its shape to the header, table, seat, street or player readers, which all fill
 * the same result. The first game line sets the game type, the date and, for cash games, the
 * stakes from its leading "$0.01/$0.02". For tournaments, the stakes come from its "Blinds(...)"
 * part instead. The table line depends on the game line coming first, because it reads IsTourney.
 * Each "wins" line ends the street sequence and adds to the winner's total, and
 * HhReadHelper.Complete produces the returned result.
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
    /// Reads PartyPoker hand histories. Bets and raises are the chips added ("raises [$0.30
    /// USD]"); an all-in ("is all-In [$5 USD]") is left for Hand.Process to classify. The seats
    /// list players sitting out too; Hand.Process drops those without blinds or actions. A win
    /// includes a returned uncalled bet.
    /// <code>
    /// ***** Hand History for Game 5001 *****
    /// $0.01/$0.02 USD NL Texas Hold'em - Monday, June 01, 12:00:00 EDT 2020
    /// Table Melbourne (Real Money)
    /// Seat 1 is the button
    /// Total number of players : 3/6
    /// Seat 1: Ann ( $2 USD )
    /// Ann posts small blind [$0.01 USD].
    /// ** Dealing down cards **
    /// Dealt to Hero [  Ah Kd ]
    /// Ann raises [$0.06 USD]
    /// ** Dealing Flop ** [ 2c, 3d, 4h ]
    /// Ann wins $0.12 USD from the main pot with a pair of Aces.
    /// </code>
    /// Tournament hands: "NL Texas Hold'em $10 USD Buy-in Trny:6001 Level:2  Blinds-Antes(20/40 -5)
    /// - ..." and "Table  Sit &amp; Go 6001 (No Rebuys) Table #1 (Real Money)".
    /// </summary>
    public class PartyPokerParser : IHHParser
    {
        public bool CanParse(StringBuilder hh, List<string> strokes)
        {
            // Blank lines are skipped, and the header may be either of the first two non-blank
            // lines, matched case-insensitively.
            var first = strokes.Where(x => !string.IsNullOrWhiteSpace(x)).Take(2).ToList();
            return first.Any(x => x.StartsWith("***** Hand History for Game", StringComparison.OrdinalIgnoreCase));
        }

        public HandParseResult Parse(StringBuilder hh, List<string> strokes)
        {
            var reader = new StrokesReader(strokes, new HandParseResult { Hh = hh, Room = Rooms.PartyPoker, HhFormatRoom = Rooms.PartyPoker });
            var result = reader.HandParseResult;
            bool headerRead = false;

            while (reader.MoveNext())
            {
                string line = reader.CurrentStroke.Trim();
                if (line.Length == 0)
                    continue;

                if (line.StartsWith("***** Hand History", StringComparison.OrdinalIgnoreCase))
                    result.GameNumber = HhReadHelper.ReadLong(line) ?? throw new FormatException("No hand number");
                else if (!headerRead && line.Contains(" - ") && (line.Contains("Hold'em") || line.Contains("Omaha")))
                {
                    ReadGameLine(line, result);
                    headerRead = true;
                }
                else if (line.StartsWith("Table ", StringComparison.Ordinal))
                    ReadTable(line, result);
                else if (line.StartsWith("Seat ", StringComparison.Ordinal) && line.EndsWith(" is the button", StringComparison.Ordinal))
                    result.ButtonSeatNmb = (int?)HhReadHelper.ReadLong(line);
                else if (line.StartsWith("Total number of players", StringComparison.Ordinal))
                {
                    // "Total number of players : 3/6" is read from the slash on, giving a
                    // TableSize of 6; without a slash, the size stays unset.
                    int slash = line.IndexOf('/');
                    if (slash != -1)
                        result.TableSize = (int?)HhReadHelper.ReadLong(line, slash);
                }
                else if (line.StartsWith("Seat ", StringComparison.Ordinal) && line.Contains(": "))
                    HhReadHelper.ReadSeatInParentheses(reader, line);
                else if (line.StartsWith("** Dealing", StringComparison.Ordinal))
                    ReadStreetLine(reader, line);
                else
                    ReadPlayerLine(reader, line);
            }

            return HhReadHelper.Complete(result);
        }

        public HandLightParseResult LightParse(StringBuilder hh, List<string> strokes) => HhReadHelper.ToLight(Parse(hh, strokes));

        public IHHParser Clone() => new PartyPokerParser();

        private static void ReadGameLine(string line, HandParseResult result)
        {
            // The last " - " is used, so the date is whatever follows it, as in "... Hold'em -
            // Monday, June 01, ...".
            int dash = line.LastIndexOf(" - ", StringComparison.Ordinal);
            string game = line.Substring(0, dash);
            result.IsOmaha = game.Contains("Omaha");
            // PL and FL must be whole words; "NL" sets neither flag.
            result.IsPotLimit = game.StartsWith("PL ", StringComparison.Ordinal) || game.Contains(" PL ");
            result.IsLimit = game.StartsWith("FL ", StringComparison.Ordinal) || game.Contains(" FL ");
            result.IsTourney = game.Contains("Trny:");

            if (result.IsTourney == true)
            {
                var info = result.TournamentInfo;
                info.TournamentId = (int?)HhReadHelper.ReadLongAfter(game, "Trny:");
                int buyInEnd = game.IndexOf(" Buy-in", StringComparison.Ordinal);
                // The buy-in starts just past "Hold'em" (7 characters) or "Omaha" (5 characters)
                // and ends at " Buy-in". "NL Texas Hold'em $10 USD Buy-in Trny:6001" gives " $10
                // USD", so BuyIn is 10 and Rake is 0. When the end does not come after the start,
                // the text is empty.
                int buyInStart = game.IndexOf("Hold'em", StringComparison.Ordinal) is int h && h != -1 ? h + 7 : game.IndexOf("Omaha", StringComparison.Ordinal) + 5;
                string buyIn = buyInEnd > buyInStart ? game.Substring(buyInStart, buyInEnd - buyInStart) : string.Empty;
                var parts = buyIn.Split('+');
                info.BuyIn = HhReadHelper.ReadAmount(parts[0]);
                info.Rake = parts.Length > 1 ? HhReadHelper.ReadAmount(parts[1]) : 0;
                info.Currency = HhReadHelper.ReadCurrency(buyIn);

                // "Blinds-Antes(20/40 -5)" or "Blinds(20/40)"
                string blinds = HhReadHelper.Between(game, '(', ')', game.IndexOf("Blinds", StringComparison.Ordinal));
                if (blinds != null)
                {
                    var amounts = blinds.Split('/', ' ').Where(x => x.Length > 0).ToList();
                    result.SBAmount = HhReadHelper.ReadAmount(amounts[0]);
                    if (amounts.Count > 1)
                        result.BBAmount = HhReadHelper.ReadAmount(amounts[1]);
                    if (amounts.Count > 2)
                        result.Ante = HhReadHelper.ReadAmount(amounts[2]);
                }
            }
            else
            {
                // "$0.01/$0.02 USD NL Texas Hold'em"
                string stakes = game.Split(' ')[0];
                var amounts = stakes.Split('/');
                if (amounts.Length == 2)
                {
                    result.SBAmount = HhReadHelper.ReadAmount(amounts[0]);
                    result.BBAmount = HhReadHelper.ReadAmount(amounts[1]);
                }

                result.Currency = HhReadHelper.ReadCurrency(game);
            }

            // The +3 skips " - ".
            result.DatePlayed = ReadDate(line.Substring(dash + 3));
        }

        /// <summary>
        /// "Monday, June 01, 12:00:00 EDT 2020" as UTC.
        /// </summary>
        private static DateTime? ReadDate(string text)
        {
            // Without commas, "Monday, June 01, 12:00:00 EDT 2020" gives six words, which are
            // rebuilt as "June 01 2020 12:00:00". Fewer than six words gives null.
            var words = text.Replace(",", string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 6)
                return null;
            var local = HhReadHelper.ReadDate($"{words[1]} {words[2]} {words[5]} {words[3]}", "MMMM dd yyyy HH:mm:ss", "MMMM d yyyy HH:mm:ss");
            string zone = words[4];
            // Four abbreviations map to fixed offsets, so EDT gives "-04:00". Others go through
            // TimeZoneHelper, and any result not starting with a sign is passed as a null offset.
            string offset = zone == "EDT" ? "-04:00" : zone == "EST" ? "-05:00" : zone == "CEST" ? "+02:00" : zone == "BST" ? "+01:00"
                : TimeZoneHelper.ReplaceTimeZoneAbbr(zone);
            return HhReadHelper.ToUtc(local, offset.StartsWith("+") || offset.StartsWith("-") ? offset : null);
        }

        /// <summary>
        /// "Table Melbourne (Real Money)"; tournaments: "Table  Sit &amp; Go 6001 (No Rebuys) Table #1
        /// (Real Money)".
        /// </summary>
        private static void ReadTable(string line, HandParseResult result)
        {
            // The name lies between "Table " and the last " (". "Table Melbourne (Real Money)"
            // gives "Melbourne", and Trim removes the extra space in "Table  Sit & Go ...".
            int money = line.LastIndexOf(" (", StringComparison.Ordinal);
            result.TableName = (money > 6 ? line.Substring(6, money - 6) : line.Substring(6)).Trim();
            // Tournament hands are excluded, so this relies on the game line having set IsTourney
            // already.
            if (line.Contains("Play Money") && result.IsTourney != true)
                result.Currency = Currencies.PlayMoney;
            int tableNumber = line.IndexOf("Table #", StringComparison.Ordinal);
            if (tableNumber != -1)
                result.TableNumber = (int?)HhReadHelper.ReadLong(line, tableNumber);
        }

        private static void ReadStreetLine(StrokesReader reader, string line)
        {
            // Cards are read once before the branch; only flop, turn and river pass them on.
            var cards = HhReadHelper.ReadCards(HhReadHelper.Between(line, '[', ']'));
            if (line.StartsWith("** Dealing down cards", StringComparison.Ordinal))
                reader.StartStreet(Streets.Preflop);
            else if (line.StartsWith("** Dealing Flop", StringComparison.OrdinalIgnoreCase))
                reader.StartStreet(Streets.Flop, cards);
            else if (line.StartsWith("** Dealing Turn", StringComparison.OrdinalIgnoreCase))
                reader.StartStreet(Streets.Turn, cards);
            else if (line.StartsWith("** Dealing River", StringComparison.OrdinalIgnoreCase))
                reader.StartStreet(Streets.River, cards);
        }

        private static void ReadPlayerLine(StrokesReader reader, string line)
        {
            if (HhReadHelper.ReadDealtCards(reader, line))
                return;

            var player = reader.ReadPlayer();
            if (player == null)
                return;

            string rest = line.Substring(Math.Min(line.Length, player.Nickname.Length)).Trim();
            // "[$0.30 USD]" gives "$0.30 USD" as the amount text; with no brackets, an empty
            // string is used.
            double amount = HhReadHelper.ReadAmount(HhReadHelper.Between(rest, '[', ']') ?? string.Empty);

            if (rest.StartsWith("posts small blind", StringComparison.Ordinal))
                reader.PostBlind(player, false, amount);
            else if (rest.StartsWith("posts big blind", StringComparison.Ordinal))
                reader.PostBlind(player, true, amount);
            else if (rest.StartsWith("posts ante", StringComparison.Ordinal))
                reader.HandParseResult.Ante = amount;
            else if (rest.StartsWith("folds", StringComparison.Ordinal))
                reader.AddAction(player, ActionTypes.Fold);
            else if (rest.StartsWith("checks", StringComparison.Ordinal))
                reader.AddAction(player, ActionTypes.Check);
            else if (rest.StartsWith("calls", StringComparison.Ordinal))
                reader.AddAction(player, ActionTypes.Call, amount);
            else if (rest.StartsWith("bets", StringComparison.Ordinal))
                reader.AddAction(player, ActionTypes.Bet, amount);
            else if (rest.StartsWith("raises", StringComparison.Ordinal))
                reader.AddAction(player, ActionTypes.Raise, amount);
            else if (rest.StartsWith("is all-In", StringComparison.OrdinalIgnoreCase))
                reader.AddAction(player, null, amount, true);
            else if (rest.StartsWith("shows", StringComparison.Ordinal))
            {
                var cards = HhReadHelper.ReadCards(HhReadHelper.Between(rest, '[', ']'));
                if (cards.Count > 0)
                    player.Cards = cards;
            }
            else if (rest.StartsWith("wins ", StringComparison.Ordinal))
            {
                // Every "wins" line ends the streets and adds an amount read from the whole
                // remaining text, so a side-pot win and a main-pot win add up.
                reader.EndStreets();
                player.PotWonAtSd = (player.PotWonAtSd ?? 0) + HhReadHelper.ReadAmount(rest);
            }
            else if (rest.StartsWith("finished in ", StringComparison.Ordinal) || rest.StartsWith("finished the tournament in ", StringComparison.Ordinal))
            {
                // The place is read from the first number in the rest of the line, and the player
                // is marked as having left the tournament.
                player.TournamentInfo.Place = (int?)HhReadHelper.ReadLong(rest);
                player.TournamentInfo.LeftTournament = true;
            }
        }
    }
}
