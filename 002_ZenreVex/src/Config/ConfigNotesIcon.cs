using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Which of a player's last hands the last-hands dialog lists: only hands with a showdown, and
    /// only pots of at least the given size in big blinds.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigNotesIcon : SingleFileObject<ConfigNotesIcon>
    {
        private static ConfigNotesIcon _i;

        public static ConfigNotesIcon I => _i ?? (_i = new ConfigNotesIcon().Load());

        [ProtoMember(1, IsRequired = true)] public bool ToShowOnlyWithShowdown;

        [ProtoMember(2)] public double MinPotSizeToShowInBB;
    }
}
