using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Parsers
{
    /// <summary>
    /// Pieces of text every room's reader needs: cards, amounts, currencies and dates.
    /// </summary>
    public static class HhReadHelper
    {
        /// <summary>
        /// Cards written as rank and suit, separated by spaces or commas, in or out of brackets:
        /// "[Ah Kd]", "[ 2c, 3d, 4h ]", "10h" for a ten. Anything that is no card is skipped.
        /// </summary>
        public static List<Card> ReadCards(string text)
        {
            var cards = new List<Card>();
            if (text == null)
                return cards;

            foreach (var token in text.Split(new[] { ' ', ',', '[', ']' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string abbreviation = token.StartsWith("10", StringComparison.Ordinal) ? "T" + token.Substring(2) : token;
                if (Card.TryParse(abbreviation, out var card))
                    cards.Add(card);
            }

            return cards;
        }

        /// <summary>
        /// The text between the first opening and the next closing character; null when absent.
        /// </summary>
        public static string Between(string text, char open, char close, int startIndex = 0)
        {
            int start = text.IndexOf(open, startIndex);
            if (start == -1)
                return null;
            int end = text.IndexOf(close, start + 1);
            return end == -1 ? null : text.Substring(start + 1, end - start - 1);
        }

        /// <summary>
        /// The first number in the text from the index on ("$1,500.25" gives 1500.25); 0 when
        /// there is none.
        /// </summary>
        public static double ReadAmount(string text, int startIndex = 0)
        {
            if (text == null || startIndex >= text.Length)
                return 0;
            return new StringReader(text).SkipTo(startIndex).ReadDouble();
        }

        /// <summary>
        /// The first number after the marker; 0 when the marker or a number is missing.
        /// </summary>
        public static double ReadAmountAfter(string text, string marker)
        {
            int index = text.IndexOf(marker, StringComparison.Ordinal);
            return index == -1 ? 0 : ReadAmount(text, index + marker.Length);
        }

        /// <summary>
        /// The currency a text of amounts is in, from a symbol or code: $ or USD, € or EUR, £ or
        /// GBP; null when none is named.
        /// </summary>
        public static Currencies? ReadCurrency(string text)
        {
            if (text.Contains("$") || text.Contains("USD"))
                return Currencies.Dollar;
            if (text.Contains("€") || text.Contains("EUR"))
                return Currencies.Euro;
            if (text.Contains("£") || text.Contains("GBP"))
                return Currencies.Pound;
            return null;
        }

        /// <summary>
        /// A local date and time with its offset from UTC, as "+01:00", "-5:00" or "+12", turned
        /// into UTC.
        /// </summary>
        public static DateTime? ToUtc(DateTime? local, string offset)
        {
            if (local == null)
                return null;
            if (string.IsNullOrEmpty(offset))
                return DateTime.SpecifyKind(local.Value, DateTimeKind.Utc);

            offset = offset.Trim();
            int sign = offset.StartsWith("-", StringComparison.Ordinal) ? -1 : 1;
            var parts = offset.TrimStart('+', '-').Split(':');
            if (!int.TryParse(parts[0], out int hours))
                return DateTime.SpecifyKind(local.Value, DateTimeKind.Utc);
            int minutes = parts.Length > 1 && int.TryParse(parts[1], out int m) ? m : 0;
            return DateTime.SpecifyKind(local.Value.AddMinutes(-sign * (hours * 60 + minutes)), DateTimeKind.Utc);
        }

        /// <summary>
        /// Reads "yyyy/MM/dd H:mm:ss ZONE" (a zone abbreviation such as ET or CET, or UTC) as UTC.
        /// Single-digit month, day and minute parts are accepted.
        /// </summary>
        public static DateTime? ReadDateWithZone(string text, params string[] formats)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;

            string withOffset = TimeZoneHelper.ReplaceTimeZoneAbbr(text.Trim());
            string offset = null;
            int offsetIndex = withOffset.LastIndexOfAny(new[] { '+', '-' });
            string dateText = withOffset;
            if (offsetIndex > 0 && withOffset[offsetIndex - 1] == ' ')
            {
                offset = withOffset.Substring(offsetIndex);
                dateText = withOffset.Substring(0, offsetIndex).Trim();
            }

            return ToUtc(ReadDate(dateText, formats), offset);
        }

        /// <summary>
        /// The date in one of the formats (default "yyyy/M/d H:m:s"), null when none fits.
        /// </summary>
        public static DateTime? ReadDate(string text, params string[] formats)
        {
            if (formats == null || formats.Length == 0)
                formats = new[] { "yyyy/M/d H:m:s" };
            return DateTime.TryParseExact(text?.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var date)
                ? date
                : (DateTime?)null;
        }

        /// <summary>
        /// The first run of digits from the index on as a number; null when there is none.
        /// </summary>
        public static long? ReadLong(string text, int startIndex = 0)
        {
            int i = startIndex;
            while (i < text.Length && !char.IsDigit(text[i]))
                i++;
            int start = i;
            while (i < text.Length && char.IsDigit(text[i]))
                i++;
            return i > start && long.TryParse(text.Substring(start, i - start), out long value) ? value : (long?)null;
        }

        /// <summary>
        /// The digits right after the marker as a number; null when the marker is missing or no digit follows it.
        /// </summary>
        public static long? ReadLongAfter(string text, string marker)
        {
            int index = text.IndexOf(marker, StringComparison.Ordinal);
            int start = index + marker.Length;
            return index == -1 || start >= text.Length || !char.IsDigit(text[start]) ? null : ReadLong(text, start);
        }

        /// <summary>
        /// Reads "Dealt to Hero [Ah Kd]" into the player's cards; false for any other line.
        /// </summary>
        public static bool ReadDealtCards(StrokesReader reader, string line)
        {
            if (!line.StartsWith("Dealt to ", StringComparison.Ordinal))
                return false;
            reader.Current.Skip("Dealt to ".Length);
            var dealt = reader.ReadPlayer();
            if (dealt != null)
                reader.SetDealtCards(dealt, ReadCards(Between(line, '[', ']')));
            return true;
        }

        /// <summary>
        /// A seat written "Seat 1: Ann ( $2 USD )" (tournaments "( 1,500 )"), or with another
        /// opening such as " (" for "Seat 1: Ann (2€)"; a line without the parenthesised stack
        /// adds nobody.
        /// </summary>
        public static void ReadSeatInParentheses(StrokesReader reader, string line, string opening = " ( ")
        {
            int colon = line.IndexOf(": ", StringComparison.Ordinal);
            int open = line.LastIndexOf(opening, StringComparison.Ordinal);
            if (colon == -1 || open <= colon)
                return;
            reader.AddPlayer(new PlayerParsedData
            {
                SeatNmb = (int)(ReadLong(line, 5) ?? 0),
                Nickname = line.Substring(colon + 2, open - colon - 2),
                Stacksize = ReadAmount(line, open)
            });
        }

        /// <summary>
        /// Ends a text reader's parse: a hand without seats or a big blind is malformed; the
        /// players go in seat order.
        /// </summary>
        public static HandParseResult Complete(HandParseResult result)
        {
            if (result.PlayersParseData.Count == 0)
                throw new FormatException("No seats");
            if (result.BBAmount == null)
                throw new FormatException("No big blind");
            SortPlayersBySeat(result);
            return result;
        }

        /// <summary>
        /// The players in seat order.
        /// </summary>
        public static void SortPlayersBySeat(HandParseResult result)
        {
            var sorted = result.PlayersParseData.OrderBy(x => x.SeatNmb).ToList();
            result.PlayersParseData.Clear();
            result.PlayersParseData.AddRange(sorted);
        }

        /// <summary>
        /// The header part of a full parse.
        /// </summary>
        public static HandLightParseResult ToLight(HandParseResult result)
        {
            return new HandLightParseResult
            {
                Room = result.Room,
                GameNumber = result.GameNumber,
                DatePlayed = result.DatePlayed,
                IsTourney = result.IsTourney ?? false,
                TournamentId = result.TournamentInfo?.TournamentId,
                HeroName = result.HeroName
            };
        }
    }
}
