using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// Asks for the update zip on the server's file port. It is sent on a socket of its own and
    /// answered with an int length and the bytes of the zip, not with a packet.
    /// </summary>
    [ProtoContract]
    public class LastUpdateFileRequest : IClientPacket
    {
        [ProtoMember(1)]
        public ClientPacketHeader Header { get; set; }
    }
}
