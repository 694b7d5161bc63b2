/*
 * Carries just the interface's type, game number, table window and raw message, with no fields of
 * its own.
 */
using ZenreVex.Poker;
using System;

namespace ZenreVex.Hud
{
    public class DynamicHandHistoryMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }
        public long GameNumber { get; set; }
        public nint TableHwnd { get; set; }
        public string OriginalMessage { get; set; }
    }
}
