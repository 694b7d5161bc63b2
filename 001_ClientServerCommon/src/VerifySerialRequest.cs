using System;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>Asks whether a serial key is valid.</summary>
    [ProtoContract]
    public class VerifySerialRequest : IRequestClientPacket<VerifySerialAnswer>
    {
        [ProtoMember(1)]
        public ClientPacketHeader Header { get; set; }

        [ProtoMember(2)]
        public Guid Serial;
    }
}
