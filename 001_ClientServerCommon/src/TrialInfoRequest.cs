using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>Asks for the state of the machine's trial.</summary>
    [ProtoContract]
    public class TrialInfoRequest : IRequestClientPacket<TrialInfoAnswer>
    {
        [ProtoMember(1)]
        public ClientPacketHeader Header { get; set; }
    }
}
