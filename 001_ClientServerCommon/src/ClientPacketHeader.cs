using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>Who sends a client packet: the session, the machine, the serial key and the packs in use.</summary>
    [ProtoContract]
    public class ClientPacketHeader
    {
        [ProtoMember(1)]
        public Guid SessionId;

        [ProtoMember(2)]
        public string FingerPrint;

        [ProtoMember(3)]
        public Guid? Serial;

        [ProtoMember(4)]
        public string HostName;

        [ProtoMember(5)]
        public List<string> PacksIds;
    }
}
