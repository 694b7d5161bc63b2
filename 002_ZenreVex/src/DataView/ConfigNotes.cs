using System;
using Common;
using ProtoBuf;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
    /// <summary>
    /// How notes are drawn: text and date fonts and colours, the background, the separator between
    /// notes and the marker on statistic cells that have notes. Colours are names or #ARGB strings.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigNotesViewModel))]
    public class ConfigNotes : SingleFileObject<ConfigNotes>
    {
        private static ConfigNotes _instance;

        [ProtoMember(1)] public double NotesFontSize = 12;

        [ProtoMember(2)] public string NotesForeground = "White";

        [ProtoMember(3)] public double DateFontSize = 10;

        [ProtoMember(4)] public string DateForeground = "Gray";

        [ProtoMember(5)] public string Background = "#FF2D2D30";

        [ProtoMember(6)] public string SeparatorBrush = "#26FFFFFF";

        /// <summary>
        /// The small square drawn in the top-right corner of a statistic cell with notes.
        /// </summary>
        [ProtoMember(7)] public string StatNoteMarkerBrush = "Gold";

        public static ConfigNotes I => _instance ?? (_instance = new ConfigNotes().Load());
    }
}
