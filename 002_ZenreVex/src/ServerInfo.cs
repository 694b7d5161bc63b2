using Common;
using ProtoBuf;

namespace ZenreVex
{
    /// <summary>
    /// Where the vendor's server listens: the session port and the port that serves update files.
    /// Kept in Config\ServerInfo.proto; without that file it is the stand-in server on this machine
    /// at its usual ports (stubs/VendorServer, see README).
    /// </summary>
    [ProtoContract]
    public class ServerInfo : SingleFileObject<ServerInfo>
    {
        [ProtoMember(1)]
        public string ServerIp = "127.0.0.1";

        [ProtoMember(2)]
        public int Port = 5300;

        [ProtoMember(3)]
        public int FileRequestPort = 5301;
    }
}
