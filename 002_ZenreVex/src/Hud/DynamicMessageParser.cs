/*
 * Turns one delimited message string into a typed start-hand, action or deal record. Parse splits
 * the message on the field delimiter, picks the type from the first field and builds the record;
 * parsePlayer splits the player entries of a start-hand message further. When
 * sideSoftware.IsCaption() is true, amounts arrive as integer hundredths and the window handle as
 * hex; otherwise amounts are invariant-culture decimals. A static map from game number to window
 * handle is filled by start-hand messages and read by action and deal messages, so a game's
 * start-hand message must be parsed before its other messages.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenreVex.Poker;
using Common;
using System;
using System.Globalization;

namespace ZenreVex.Hud
{
    public class DynamicMessageParser
    {
        char delim;
        /// <summary>
        /// These three separators split a message into fields, the player field into players, and
        /// one player entry into values, in that nesting order.
        /// </summary>
        const char capFieldDelim = '\x1F';
        const char capPlayerDelim = '\x1E';
        const char capDataDelim = '\x1D';

        /// <summary>
        /// Static, so it persists across Parse calls; Add throws ArgumentException when a
        /// start-hand arrives for a game number already recorded.
        /// </summary>
        static Dictionary<long, nint> dicGameHwnds = new Dictionary<long, nint>();

        public static IDynamicMessageData Parse(string msg, SideSoftware sideSoftware)
        {
            var parts = msg.Split(capFieldDelim).ToList();
            var messageType = GetMessageType(parts[0]);

            switch (messageType)
            {
                case DynamicMessageTypes.StartHand:
                    {
                        // Field layout: 1 game number, 2 window handle, 3 to 5 small blind, big
                        // blind and ante, 6 table size. In caption mode "150" becomes 1.5;
                        // otherwise "1.5" is read as it is.
                        var res = new StartHandMessageData
                        {
                            Type = DynamicMessageTypes.StartHand,
                            GameNumber = Convert.ToInt64(parts[1]),
                            TableHwnd = sideSoftware.IsCaption()
                                ? new IntPtr(long.Parse(parts[2], NumberStyles.HexNumber))
                                : new IntPtr(long.Parse(parts[2])),
                            SBAmount = sideSoftware.IsCaption()
                                ? parts[3].ToInt() / 100.0
                                : Convert.ToDouble(parts[3], CultureInfo.InvariantCulture),
                            BBAmount = sideSoftware.IsCaption()
                                ? parts[4].ToInt() / 100.0
                                : Convert.ToDouble(parts[4], CultureInfo.InvariantCulture),
                            Ante = sideSoftware.IsCaption()
                                ? parts[5].ToInt() / 100.0
                                : Convert.ToDouble(parts[5], CultureInfo.InvariantCulture),
                            TableSize = Convert.ToInt32(parts[6]),
                            OriginalMessage = msg
                        };

                        // The player list is at field 7, or at field 8 when caption mode puts the
                        // hero name first.
                        var i = 7;
                        if (sideSoftware.IsCaption())
                        {
                            res.Heroname = parts[7];
                            i = 8;
                        }

                        // Empty chunks between separators are dropped, and entries that
                        // parsePlayer rejects are skipped.
                        foreach (var p in parts[i].Split(capPlayerDelim).Where(x => !string.IsNullOrEmpty(x)))
                        {
                            var player = parsePlayer(p, sideSoftware);
                            if (player != null)
                                res.Players.Add(player);
                        }

                        // In caption mode the ante is added to every parsed stack, so 99.75 with a
                        // 0.25 ante becomes 100.0.
                        if (sideSoftware.IsCaption() && res.Ante > 0)
                            res.Players.ForEach(x => x.InitialStacksize += res.Ante);

                        // Recorded only after all parsing has succeeded, so a message that throws
                        // earlier leaves no entry.
                        dicGameHwnds.Add(res.GameNumber, res.TableHwnd);
                        return res;
                    }
                case DynamicMessageTypes.Action:
                    {
                        // Fields: 1 game number, 2 nickname, 3 action code, 4 amount.
                        var res = new ActionMessageData()
                        {
                            Type = DynamicMessageTypes.Action,
                            GameNumber = Convert.ToInt64(parts[1]),
                            Nickname = parts[2],
                            ActionType = getActionType(parts[3]),
                            OriginalMessage = msg
                        };

                        if(string.IsNullOrWhiteSpace(res.Nickname))
                            throw new InvalidDataException($"Can't read nickname from dynamic action message = '{msg}'");

                        // The message does not carry the window, so it comes from the map that
                        // this game's start-hand message filled.
                        res.TableHwnd = dicGameHwnds.GetValue(res.GameNumber);

                        // For actions other than fold and check, a blank amount gives 0; otherwise
                        // caption mode reads hundredths ("250" gives 2.5) and other modes read a
                        // decimal.
                        if (res.ActionType != Poker.ActionTypes.Fold && res.ActionType != Poker.ActionTypes.Check)
                            res.BetAmount = string.IsNullOrWhiteSpace(parts[4])
                                ? 0
                                : (sideSoftware.IsCaption()
                                    ? parts[4].ToInt() / 100.0
                                    : Convert.ToDouble(parts[4], CultureInfo.InvariantCulture));

                        return res;
                    }
                case DynamicMessageTypes.Deal:
                    {
                        var res = new DealMessageData()
                        {
                            Type = DynamicMessageTypes.Deal,
                            GameNumber = Convert.ToInt64(parts[1]),
                            Street = (Streets)(Convert.ToInt32(parts[2]) + 2),
                            OriginalMessage = msg
                        };

                        res.TableHwnd = dicGameHwnds.GetValue(res.GameNumber);

                        string newBoardCardsStr = null;
                        // Every field from index 3 on is trimmed and joined. If there are none,
                        // the string stays null and the deal is returned without cards.
                        for (int i = 3; i < parts.Count; i++)
                            newBoardCardsStr += parts[i].Trim();

                        // For these two tools the card text is replaced by a fixed string for each
                        // street, whatever the message contains.
                        if (sideSoftware == SideSoftware.PacificCaption || sideSoftware == SideSoftware.FullTiltCaption)
                            newBoardCardsStr = res.Street == Streets.Flop ? "AsAdAh" : (res.Street == Streets.Turn ? "Ac" : "2c");

                        // Writes a ten as "T", e.g. "10h" becomes "Th", so that a single turn or
                        // river card is two characters long.
                        if (sideSoftware == SideSoftware.WPNTools && newBoardCardsStr != null)
                            newBoardCardsStr = newBoardCardsStr.Replace("10", "T");

                        // && binds tighter than ||: the method stops on null text, or on a
                        // non-flop string that is not exactly two characters long; flop text of
                        // any length goes on.
                        if (newBoardCardsStr == null || newBoardCardsStr.Length != 2 && res.Street != Streets.Flop)
                            return res;

                        var newBoardCards = newBoardCardsStr.Trim().Remove("\0").GetCards();

                        // Cards are added only when GetCards returns a non-empty result.
                        if (newBoardCards?.Count > 0)
                            res.NewBoardCards.AddRange(newBoardCards);

                        return res;
                    }
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Maps the exact, case-sensitive text of the first field to a type; any other text throws
        /// ArgumentException carrying that text.
        /// </summary>
        public static DynamicMessageTypes GetMessageType(string stroke)
        {
            switch (stroke)
            {
                case "Action":
                    return DynamicMessageTypes.Action;
                case "StartHand":
                    return DynamicMessageTypes.StartHand;
                case "Deal":
                    return DynamicMessageTypes.Deal;
                default:
                    throw new ArgumentException(stroke);
            }
        }

        /// <summary>
        /// Entry values: 0 zero-based seat, 1 nickname, 2 stack, 3 position code, 4 status flags.
        /// Returns null for empty seats, for entries with three or four values, and for caption
        /// entries whose position is "-1".
        /// </summary>
        static PlayerMessageData parsePlayer(string stroke, SideSoftware sideSoftware)
        {
            var lst = stroke.Split(capDataDelim).ToList();

            var res = new PlayerMessageData();
            // Seats become one-based: "0" gives seat 1.
            res.SeatNmb = lst[0].ToInt() + 1;

            if (lst[1] == "EmptySeat")
                return null;

            res.Nickname = lst[1];

            // An entry with only a seat and a nickname marks a player who is sitting out and has
            // no stack or position.
            if (lst.Count == 2)
            {
                res.IsSittingOut = true;
                return res;
            }

            if (lst.Count < 5)
                return null;

            res.InitialStacksize = sideSoftware.IsCaption()
                ? lst[2].ToInt() / 100.0
                : Convert.ToDouble(lst[2], CultureInfo.InvariantCulture);

            if (sideSoftware.IsCaption() && lst[3] == "-1")
                return null;

            res.Position = getPosition(lst[3]);
            // Any '1' in the flags marks the player as active: "1" is active and "0" is sitting
            // out.
            res.IsSittingOut = !lst[4].Contains("1");

            // A blank nickname is allowed only for players who are sitting out.
            if (!res.IsSittingOut && string.IsNullOrWhiteSpace(res.Nickname))
                throw new InvalidDataException("Can't read nickname from dynamic message stroke = '" + stroke + "'");

            return res;
        }

        /// <summary>
        /// The codes are single bit values; "\0" is also read as fold, and any other code throws.
        /// </summary>
        static Poker.ActionTypes getActionType(string code)
        {
            switch (code)
            {
                case "\0":
                case "1":
                    return Poker.ActionTypes.Fold;
                case "2":
                    return Poker.ActionTypes.Call;
                case "4":
                    return Poker.ActionTypes.Raise;
                case "8":
                    return Poker.ActionTypes.Check;
                case "16":
                    return Poker.ActionTypes.Bet;
                default:
                    throw new ArgumentException("in getActionType");
            }
        }

        static Positions getPosition(string code)
        {
            // The code is a bit index: "3" gives 1 << 3 = 8 as the Positions value.
            return (Positions) (1 << code.ToInt());
        }
    }
}
