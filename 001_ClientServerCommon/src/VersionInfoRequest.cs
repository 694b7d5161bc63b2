using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>Asks for the newest program version and the links the program shows.</summary>
    [ProtoContract]
    public class VersionInfoRequest : IRequestClientPacket<VersionInfo>
    {
        [ProtoMember(1)]
        public ClientPacketHeader Header { get; set; }

        [ProtoMember(2)]
        public string CurrentClientVersion;
    }
}
