/*
 * Turns one iPoker XML hand history into a HandParseResult. Parse wraps the text in a synthetic
 * root element. It reads table and tournament settings from the session header and players from
 * the first game's player list. It then replays the rounds in number order through a
 * StrokesReader, which gathers streets and actions into the result. ReadRound keeps a per-round
 * tally of each player's chips so that raise sums, given as chips added, can be stored as totals.
 * Hero, blind amounts and seat order are settled after all rounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Parsers
{
    /// <summary>
    /// Reads iPoker hand histories: XML with a session &lt;general&gt; (hero nickname, game type,
    /// currency, tournament) and one &lt;game gamecode=".."&gt; per hand, whose rounds hold the
    /// actions (round 0 blinds and antes, 1 preflop, 2 flop, 3 turn, 4 river). Cards are written
    /// suit first ("HA", "D10"). An action's sum is the chips it adds; raises are stored as totals,
    /// all-ins (type 7) are left for Hand.Process to classify. A player's win includes a returned
    /// uncalled bet. The start time carries no zone and is taken as UTC.
    /// </summary>
    public class IPokerParser : IHHParser
    {
        /// <summary>
        /// Numeric action type codes of the action elements; ReadRound ignores any code not listed
        /// here.
        /// </summary>
        private const int Fold = 0, SmallBlind = 1, BigBlind = 2, Call = 3, Check = 4, Bet = 5, Allin = 7, Ante = 15, Raise = 23;

        public bool CanParse(StringBuilder hh, List<string> strokes)
        {
            // Recognition needs only one line holding a game element with a gamecode or id
            // attribute.
            return strokes.Any(x => x.Contains("<game gamecode=") || x.Contains("<game id="));
        }

        public HandParseResult Parse(StringBuilder hh, List<string> strokes)
        {
            var root = LoadXml(hh.ToString());
            // Only the first game element is read, even when the text holds several.
            var game = root.Descendants("game").FirstOrDefault() ?? throw new FormatException("No game element");
            // The session header is the first general element that is not nested in a game;
            // gameGeneral is the game's own header.
            var sessionGeneral = root.Descendants("general").FirstOrDefault(x => x.Parent?.Name != "game");
            var gameGeneral = game.Element("general");

            var result = new HandParseResult { Hh = hh, Room = Rooms.IPoker, HhFormatRoom = Rooms.IPoker };
            // gamecode is used before id. long.Parse throws when neither is a number, and
            // ParseHelper wraps that exception in HandParsingException.
            result.GameNumber = long.Parse((string)game.Attribute("gamecode") ?? (string)game.Attribute("id"));
            ReadSessionGeneral(sessionGeneral, result);

            // The game's start date is used before the session's. With a null offset, ToUtc only
            // marks the parsed time as UTC.
            string startDate = Value(gameGeneral, "startdate") ?? Value(sessionGeneral, "startdate");
            result.DatePlayed = HhReadHelper.ToUtc(HhReadHelper.ReadDate(startDate, "yyyy-MM-dd HH:mm:ss", "dd-MM-yyyy HH:mm:ss", "dd.MM.yyyy HH:mm:ss", "dd/MM/yyyy HH:mm:ss"), null);

            var reader = new StrokesReader(strokes, result);
            // hasRake separates a total of 0 from no rake attributes at all, so Rake stays null
            // when no player carries one.
            double rake = 0;
            bool hasRake = false;
            foreach (var p in gameGeneral?.Element("players")?.Elements("player") ?? Enumerable.Empty<XElement>())
            {
                var player = new PlayerParsedData
                {
                    Nickname = (string)p.Attribute("name"),
                    SeatNmb = (int?)p.Attribute("seat") ?? 0,
                    Stacksize = HhReadHelper.ReadAmount((string)p.Attribute("chips")),
                    PotWonAtSd = HhReadHelper.ReadAmount((string)p.Attribute("win"))
                };
                // Button seat comes from dealer="1"; if several players carry it, the last one
                // wins.
                if ((string)p.Attribute("dealer") == "1")
                    result.ButtonSeatNmb = player.SeatNmb;
                if (p.Attribute("rakeamount") != null)
                {
                    hasRake = true;
                    rake += HhReadHelper.ReadAmount((string)p.Attribute("rakeamount"));
                }

                reader.AddPlayer(player);
            }

            if (result.PlayersParseData.Count == 0)
                throw new FormatException("No players");
            if (hasRake)
                result.Rake = rake;

            string heroName = Value(sessionGeneral, "nickname");
            // Rounds are replayed by their no attribute, with a missing one counted as 0. Round 0
            // blinds are therefore posted before preflop seeds its tally from PostedSmallBlind and
            // PostedBigBlind.
            foreach (var round in game.Elements("round").OrderBy(x => (int?)x.Attribute("no") ?? 0))
                ReadRound(reader, round, heroName);

            var hero = reader.FindPlayer(heroName);
            // The hero is marked from the session nickname only when no hero name was set while
            // the rounds were read. A nickname missing from the players leaves HeroName null.
            if (hero != null && result.HeroName == null)
            {
                hero.IsHero = true;
                result.HeroName = hero.Nickname;
            }

            // Blind amounts fall back to the session header only where the rounds left them null.
            // Without a big blind from either source, the hand is rejected.
            if (result.BBAmount == null)
                result.BBAmount = ReadAmountOrNull(Value(sessionGeneral, "bigblind"));
            if (result.SBAmount == null)
                result.SBAmount = ReadAmountOrNull(Value(sessionGeneral, "smallblind"));
            if (result.BBAmount == null)
                throw new FormatException("No big blind");

            // Same end checks as HhReadHelper.Complete: players are required, a big blind is
            // required, and players are put in seat order.
            HhReadHelper.SortPlayersBySeat(result);
            return result;
        }

        /// <summary>
        /// The light result is cut from a full parse, so it costs as much and fails the same way.
        /// </summary>
        public HandLightParseResult LightParse(StringBuilder hh, List<string> strokes) => HhReadHelper.ToLight(Parse(hh, strokes));

        public IHHParser Clone() => new IPokerParser();

        /// <summary>
        /// The text as one XML tree; a session file or any run of elements (a header and a game).
        /// </summary>
        private static XElement LoadXml(string text)
        {
            // Strips every XML declaration and a leading byte order mark. It then wraps the rest
            // in one root element, so a header followed by a game, or any run of top-level
            // elements, parses as a single tree.
            text = Regex.Replace(text, @"<\?xml[^>]*\?>", string.Empty).Trim().TrimStart('\uFEFF');
            return XElement.Parse("<root>" + text + "</root>");
        }

        private static string Value(XElement parent, string name) => parent?.Element(name)?.Value;

        private static double? ReadAmountOrNull(string text) => string.IsNullOrWhiteSpace(text) ? (double?)null : HhReadHelper.ReadAmount(text);

        private static void ReadSessionGeneral(XElement general, HandParseResult result)
        {
            // A missing game type reads as empty text, so the flags below become false rather than
            // null.
            string gameType = Value(general, "gametype") ?? string.Empty;
            result.IsOmaha = gameType.Contains("Omaha");
            result.IsPotLimit = gameType.Contains(" PL") || gameType.Contains("Pot Limit");
            result.IsLimit = gameType.Contains(" L ") || gameType.Contains(" FL") || gameType.EndsWith(" L", StringComparison.Ordinal);
            result.IsZoom = gameType.Contains("Speed") || gameType.Contains("Fast");
            result.TableName = Value(general, "tablename");
            if (int.TryParse(Value(general, "tablesize"), out int tableSize))
                result.TableSize = tableSize;

            string tournamentCode = Value(general, "tournamentcode");
            // A tournament code alone marks a tournament, even when the game type does not say so.
            result.IsTourney = tournamentCode != null || gameType.Contains("Tournament");
            if (result.IsTourney == true)
            {
                var info = result.TournamentInfo;
                info.TournamentId = (int?)HhReadHelper.ReadLong(tournamentCode ?? string.Empty);
                string buyIn = Value(general, "buyin") ?? Value(general, "totalbuyin") ?? string.Empty;
                // A buy-in such as "€10+€1" splits into BuyIn 10 and Rake 1; without a '+' the
                // rake is 0. The currency comes from the buy-in text first, then from the currency
                // element.
                var parts = buyIn.Split('+');
                info.BuyIn = HhReadHelper.ReadAmount(parts[0]);
                info.Rake = parts.Length > 1 ? HhReadHelper.ReadAmount(parts[1]) : 0;
                info.Currency = HhReadHelper.ReadCurrency(buyIn) ?? HhReadHelper.ReadCurrency(Value(general, "currency") ?? string.Empty);
            }
            else
            {
                string currency = Value(general, "tablecurrency") ?? Value(general, "currency") ?? gameType;
                // Mode "play" forces play money whatever currency text is present.
                result.Currency = Value(general, "mode") == "play" ? Currencies.PlayMoney : HhReadHelper.ReadCurrency(currency);
            }
        }

        private static void ReadRound(StrokesReader reader, XElement round, string heroName)
        {
            var result = reader.HandParseResult;
            int no = (int?)round.Attribute("no") ?? 0;
            // Chips each player has put in during this round, keyed by nickname. It starts empty
            // for every round, so bets never carry into the next street.
            var streetBets = new Dictionary<string, double>();

            // Only rounds 1 to 4 open a street; round 0 posts blinds and antes without one.
            if (no >= 1 && no <= 4)
            {
                var street = no == 1 ? Streets.Preflop : no == 2 ? Streets.Flop : no == 3 ? Streets.Turn : Streets.River;
                List<Card> boardCards = null;
                foreach (var cards in round.Elements("cards"))
                {
                    string type = (string)cards.Attribute("type");
                    // Pocket cards of the session hero go through SetDealtCards, and other
                    // players' cards are stored on the player directly. Any cards element that is
                    // not Pocket is taken as this street's board, and the last such element wins.
                    if (type == "Pocket")
                    {
                        var player = reader.FindPlayer((string)cards.Attribute("player"));
                        var known = ReadCards(cards.Value);
                        if (player == null || known.Count == 0)
                            continue;
                        if (player.Nickname == heroName)
                            reader.SetDealtCards(player, known);
                        else
                            player.Cards = known;
                    }
                    else
                        boardCards = ReadCards(cards.Value);
                }

                reader.StartStreet(street, boardCards);
                if (street == Streets.Preflop)
                {
                    // The blinds are already in front of their posters.
                    foreach (var player in result.PlayersParseData)
                    {
                        if (player.PostedSmallBlind == true)
                            streetBets[player.Nickname] = result.SBAmount ?? 0;
                        if (player.PostedBigBlind == true)
                            streetBets[player.Nickname] = result.BBAmount ?? 0;
                    }
                }
            }

            foreach (var action in round.Elements("action").OrderBy(x => (int?)x.Attribute("no") ?? 0))
            {
                var player = reader.FindPlayer((string)action.Attribute("player"));
                if (player == null)
                    continue;
                int type = (int?)action.Attribute("type") ?? -1;
                double sum = HhReadHelper.ReadAmount((string)action.Attribute("sum"));
                // alreadyBet is 0 for a player with no entry yet.
                streetBets.TryGetValue(player.Nickname, out double alreadyBet);

                switch (type)
                {
                    case SmallBlind:
                        reader.PostBlind(player, false, sum);
                        break;
                    case BigBlind:
                        reader.PostBlind(player, true, sum);
                        break;
                    case Ante:
                        // Ante keeps the last ante sum read; it is not added up over players.
                        result.Ante = sum;
                        break;
                    case Fold:
                        reader.AddAction(player, ActionTypes.Fold);
                        break;
                    case Check:
                        reader.AddAction(player, ActionTypes.Check);
                        break;
                    case Call:
                        reader.AddAction(player, ActionTypes.Call, sum);
                        streetBets[player.Nickname] = alreadyBet + sum;
                        break;
                    case Bet:
                        reader.AddAction(player, ActionTypes.Bet, sum);
                        streetBets[player.Nickname] = alreadyBet + sum;
                        break;
                    case Raise:
                        // The raise sum is chips added, so the stored total is what the player
                        // already had in plus the sum. After a big blind of 2, a raise sum of 6 is
                        // stored as a raise to 8.
                        reader.AddAction(player, ActionTypes.Raise, alreadyBet + sum);
                        streetBets[player.Nickname] = alreadyBet + sum;
                        break;
                    case Allin:
                        // The type stays null for Hand.Process, and the amount stays the chips
                        // added. The tally still grows by the sum.
                        reader.AddAction(player, null, sum, true);
                        streetBets[player.Nickname] = alreadyBet + sum;
                        break;
                }
            }
        }

        /// <summary>
        /// "HA DK" or "D10 C2"; hidden cards ("X X") give none.
        /// </summary>
        private static List<Card> ReadCards(string text)
        {
            var cards = new List<Card>();
            foreach (var token in (text ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // One malformed token, such as an "X" for a hidden card, empties the whole list,
                // so a hidden hand gives no cards at all.
                if (token.Length < 2)
                    return new List<Card>();
                // The suit comes first and the rest is the rank: "D10" becomes "Td" and "HA"
                // becomes "Ah".
                string rank = token.Substring(1) == "10" ? "T" : token.Substring(1);
                if (!Card.TryParse(rank + char.ToLowerInvariant(token[0]), out var card))
                    return new List<Card>();
                cards.Add(card);
            }

            return cards;
        }
    }
}
