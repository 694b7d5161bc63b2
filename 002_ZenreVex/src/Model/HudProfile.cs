using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A HUD layout the user picks per game type.
    /// </summary>
    [ProtoContract]
    public class HudProfile : MultiEntity
    {
        [ProtoMember(1)]
        public Popup Popup = new Popup();
    }
}
