/*
 * Finds the window handle of the table a hand belongs to, using WinApiHelper searches whose
 * predicate requires the hand's table name. Pacific has its own search, which tries the room's
 * class name first and then the Qt5QWindowIcon class. Other rooms try the room's class name and
 * return at once on a hit. When EnableHudBasedOnConvertedHh is on, a search with no class name is
 * the last resort. IntPtr.Zero comes back when every attempt fails.
 */
using System;
using Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class FindTableHelper : IFindTable
    {
        public IntPtr FindTable(Hand hand)
        {
            if (hand.Room == Rooms.Pacific)
            {
                var hWndTable = WinApiHelper.FindTablePacific(x => x.Contains(hand.TableName), hand.Room.GetClassName());
                if (hWndTable == IntPtr.Zero)
                {
                    hWndTable = WinApiHelper.FindTablePacific(x => x.Contains(hand.TableName), "Qt5QWindowIcon");
                }

                if (ConfigHudGeneral.I.EnableHudBasedOnConvertedHh && hWndTable == IntPtr.Zero)
                {
                    hWndTable = WinApiHelper.FindTable(x => x.Contains(hand.TableName), null);
                }

                return hWndTable;
            }

            var hWndTable2 = WinApiHelper.FindTable(x => x.Contains(hand.TableName), hand.Room.GetClassName());

            if (hWndTable2 != IntPtr.Zero)
            {
                return hWndTable2;
            }

            if (hand.Room == Rooms.WinningPokerNetwork && hWndTable2 == IntPtr.Zero)
            {
                hWndTable2 = WinApiHelper.FindTable(x => x.Contains(hand.TableName), null);
            }

            // After a miss with the room's class name, iPoker retries with the Qt5QWindowIcon
            // class.
            if (hand.Room == Rooms.IPoker)
            {
                hWndTable2 = WinApiHelper.FindTable(x => x.Contains(hand.TableName), "Qt5QWindowIcon");
            }

            if (ConfigHudGeneral.I.EnableHudBasedOnConvertedHh && hWndTable2 == IntPtr.Zero)
            {
                return WinApiHelper.FindTable(x => x.Contains(hand.TableName), null);
            }

            return hWndTable2;
        }
    }
}
