using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess;
using ZenreVex.DataView;
using ZenreVex.Poker;
using Common;
using Gurock.SmartInspect;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Turns live hand messages from a third-party tool into dynamic hands and marks the first
    /// message seen for each game number.
    /// </summary>
    public class DynamicHandHelperPartyCaption : IDynamicHandHelper
    {
        private readonly IHeronameProvider _heronameProvider;

        private object _lock;
        private ExpirableHashSet<long> _handsReceived;

        /// <summary>
        /// Game numbers are remembered for an hour, longer than any hand lasts.
        /// </summary>
        public DynamicHandHelperPartyCaption(IHeronameProvider heronameProvider)
        {
            _heronameProvider = heronameProvider;
            _lock = new object();
            _handsReceived = new ExpirableHashSet<long>(TimeSpan.FromHours(1));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand OnReceived(string msg)
        {
            Hand ret;
            // The lock serialises parsing and the received-hands set across threads that deliver
            // messages.
            lock (_lock)
            {
                try
                {
                    ((Session)ZenreVex.Common.LogSessions.Hud).LogString("PP Dynamic", msg);
                    // Runs at most once; the loop exists only so that break can leave early with a
                    // result.
                    for (;;)
                    {
                        // Messages without a hero hole-card line are ignored.
                        if (!msg.Contains("Dealt to "))
                        {
                            ret = null;
                            break;
                        }

                        // The first line carries the table window handle in hex, and that line is
                        // then removed before parsing.
                        IntPtr hwnd = new IntPtr(long.Parse(msg.BetweenFirstAndNext("HANDLE=", "\r\n"), NumberStyles.HexNumber));
                        msg = msg.FromFirstToEnd("\r\n");

                        string sitouts = null;
                        // An optional sitout line comes next as a hex bit mask, one bit per seat.
                        if (msg.StartsWith("SITOUT")) // paty hand can contain more that one sitouts but nost of thes sitouts can't effect on current hand, we can simply skip/discard them
                        {
                            sitouts = msg.BetweenFirstAndNext("SITOUT=", "\r\n");
                            msg = msg.FromFirstToEnd("\r\n");
                        }

                        if (msg.StartsWith("#Game"))
                            msg = msg.FromFirstToEnd("\r\n"); // "#Game No = 599561415 Start Time = 1325874405335" if track master transfers all hand with id

                        string s = msg;
                        Hand hand = Hand.FromHandHistory(s, null, new RegHelper_EveryoneFish(), Rooms.PartyPoker, true);

                        // A hand is only kept when both the small and the big blind posts were
                        // parsed.
                        if (hand == null || !hand.Players.Any(x => x.PostedBigBlindFirst) || !hand.Players.Any(x => x.PostedSmallBlindFirst))
                            // because the trial version of HM sends partz hands witout b and d streats
                            ret = null;
                        else
                        {
                            hand.IsDynamic = true;
                            hand.TableHwnd = hwnd;
                            // The hand counts as being in its initial state only while it has no
                            // actions yet.
                            hand.IsInInitialState = !hand.GetAllActions().Any();

                            if (hand.Heroname == null)
                                hand.Heroname = _heronameProvider.GetHeroname();

                            if (sitouts != null)
                            {
                                int playerSitOutedBits = Int32.Parse(sitouts, NumberStyles.HexNumber);
                                for (int i = 0; i < hand.TableSize; ++i)
                                {
                                    //"SITOUT must be transmitted so the client can inform the server that the hero will sitting out this hand (fix change from bought-in to just sitting out this hand)
                                    // there is bits in SITOUT for each player (1 = sitting out, 0 = playing).
                                    // upto 9 bytes could be used for big tables. The missing digits should be assumed as 0.(F is 1111 in binary, 0 is 0000)  we process this way, digit by digit (char by char).
                                    // example SITOUT=FFE: means all player sitting out except player 1 and player 2. (by FFE 1111, 1111, 1110 binary)"
                                    if (ZenreVex.Common.BitHelper.GetBits(playerSitOutedBits, 1, i) > 0)
                                    {
                                        if(hand.IsTourney)
                                        {
                                            PlayerInHand player = hand.Players.FirstOrDefault(x => x.SeatNmb == (i + 1));
                                            if (player != null) //its happend sometimes...
                                                player.IsSittingOut = true;
                                        }
                                        else
                                        {
                                            var player = hand.Players.FirstOrDefault(x => x.SeatNmb == (i + 1)); //is null sometimes
                                            if (player != null && !hand.StreetDatas.Any(streetData => streetData.Actions.Any(x => x.Nickname == player.Nickname)))
                                                hand.Players.Remove(player);
                                        }
                                    }
                                }
                            }

                            hand.SideSoftware = SideSoftware.PartyCaption;

                            // Only the first message for a game number is marked as the startup
                            // hand; later updates of the same hand are not.
                            if (!((HashSet<long>)_handsReceived).Contains(hand.GameNumber))
                            {
                                hand.IsStartupDynamicHand = true;
                                _handsReceived.AddExpirable(hand.GameNumber);
                            }

                            ret = hand;
                            break;
                        }

                        break;
                    }
                }
                catch (Exception ex)
                {
                    // Any parse failure is logged together with the message and yields null, so
                    // the caller keeps running.
                    ZenreVex.Common.LogSessions.Hud.LogExceptionUnique("in HandBuilderPartyCaption.OnmsgReceived\n" + msg, ex, null, Level.Error);
                    ret = null;
                }
            }

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetHandDynamicId(string msg)
        {
            // The dynamic id is the first line of the message.
            return msg.GetStrokes()[0];
        }
    }

    /// <summary>
    /// Builds live hands from the messages a side software sends as hand-history text.
    /// </summary>
    public interface IDynamicHandHelper
    {
        /// <summary>
        /// The hand the message describes, or null when it holds none.
        /// </summary>
        Hand OnReceived(string msg);

        /// <summary>
        /// What tells the messages of one live hand apart from another's.
        /// </summary>
        string GetHandDynamicId(string msg);
    }
}
