using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>Asks for the subscription and the purchased packs of the serial key in the header.</summary>
    [ProtoContract]
    public class LicenseInfoRequest : IRequestClientPacket<LicenseInfoAnswer>
    {
        [ProtoMember(1)]
        public ClientPacketHeader Header { get; set; }
    }
}
