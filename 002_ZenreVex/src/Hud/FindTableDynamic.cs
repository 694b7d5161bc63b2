using System;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Finds a table window by reading each window title with the room's title parser and
    /// comparing the table name exactly, so "Alpha" does not take the window of "Alpha II". Rooms
    /// without a title parser, and titles no parser can read, fall back to FindTableHelper's
    /// search by title text.
    /// </summary>
    public class FindTableDynamic : IFindTable
    {
        private readonly FindTableHelper _byTitleText = new FindTableHelper();

        public IntPtr FindTable(Hand hand)
        {
            if (string.IsNullOrEmpty(hand.TableName))
                return IntPtr.Zero;

            ITableTitleDataHelper titleHelper;
            try
            {
                titleHelper = TableTitleDataHelperFactory.GeTableTitleDataHelper(hand.Room);
            }
            catch (NotImplementedException)
            {
                return _byTitleText.FindTable(hand);
            }

            var verifyTitle = VerifyTableTitleFactory.GetVerifyTableTitle(hand.Room);
            Func<string, bool> isHandsTable = title => IsTableOf(hand, title, titleHelper, verifyTitle);

            var hwnd = hand.Room == Rooms.Pacific
                ? WinApiHelper.FindTablePacific(isHandsTable, hand.Room.GetClassName())
                : WinApiHelper.FindTable(isHandsTable, hand.Room.GetClassName());

            return hwnd != IntPtr.Zero ? hwnd : _byTitleText.FindTable(hand);
        }

        /// <summary>
        /// Whether the title is that of the hand's table: a title the room accepts whose table name
        /// is the hand's.
        /// </summary>
        public static bool IsTableOf(Hand hand, string title, ITableTitleDataHelper titleHelper, IVerifyTableTitle verifyTitle)
        {
            if (string.IsNullOrWhiteSpace(title) || !title.Contains(hand.TableName) || !verifyTitle.Verify(title))
                return false;

            try
            {
                return titleHelper.GetData(title).TableName == hand.TableName;
            }
            catch (Exception ex)
            {
                LogSessions.Hud.LogException($"Can't read the table title \"{title}\"", ex);
                return false;
            }
        }
    }
}
