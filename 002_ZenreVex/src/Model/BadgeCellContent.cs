using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A table cell that shows a badge while its expression holds for the player.
    /// </summary>
    [ProtoContract]
    public class BadgeCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public Badge Badge;

        public BadgeCellContent()
        {
        }

        public BadgeCellContent(Badge badge)
        {
            Badge = badge;
        }
    }
}
