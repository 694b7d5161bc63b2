using System;
using ZenreVex.Poker;
using Newtonsoft.Json;

namespace ZenreVex.Hud
{
    /// <summary>
    /// A live hand message from a companion program, with its place in the stream of the table
    /// and of all tables.
    /// </summary>
    public class DynamicMessagesSequence
    {
        public string DynamicMessage { get; set; }

        public long GameNumber { get; set; }

        public int IndexOnTable { get; set; }

        public int IndexOverall { get; set; }

        public Rooms Room { get; set; }

        public SideSoftware SideSoftware { get; set; }

        public IntPtr TableHwnd { get; set; }

        public string IndexString => $"{IndexOverall}/{IndexOnTable}";

        public string ToJson() => JsonConvert.SerializeObject(this);

        public override string ToString() => ToJson();
    }
}
