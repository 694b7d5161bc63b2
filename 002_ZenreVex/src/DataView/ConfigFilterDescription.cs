using global::Common;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// How filter and display option descriptions are written: the fonts of headers and lines and
    /// the indent of listed items.
    /// </summary>
    [ProtoContract]
    public class ConfigFilterDescription : SingleFileObject<ConfigFilterDescription>
    {
        private static ConfigFilterDescription _i;

        public static ConfigFilterDescription I => _i ?? (_i = new ConfigFilterDescription().Load());

        [ProtoMember(1)]
        public FontOptions Header1 = new FontOptions { FontSize = 13, Foreground = "White", IsBold = true };

        [ProtoMember(2)]
        public FontOptions DisplayOptionsFont = new FontOptions { FontSize = 12, Foreground = "LightGray" };

        [ProtoMember(3)]
        public string Indent = "    ";
    }
}
