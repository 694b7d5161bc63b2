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

        /// <summary>
        /// The first message of the sequence as the parser reads it; null when there is none or
        /// it cannot be read (it is read for the logs of failed sequences).
        /// </summary>
        [JsonIgnore]
        public IDynamicMessageData FirstMessage
        {
            get
            {
                try
                {
                    return string.IsNullOrEmpty(DynamicMessage)
                        ? null
                        : DynamicMessageParser.Parse(DynamicMessage.Split('\n')[0].TrimEnd('\r'), SideSoftware);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public string ToJson() => JsonConvert.SerializeObject(this);

        public override string ToString() => ToJson();
    }
}
