using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A statistics popup layout, opened from a HUD or assigned to a stat cell.
    /// </summary>
    [ProtoContract]
    public class PopupProfile : MultiEntity
    {
        [ProtoMember(1)]
        public Popup Popup = new Popup();
    }
}
