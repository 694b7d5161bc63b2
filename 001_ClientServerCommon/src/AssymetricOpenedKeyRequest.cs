using System.Security.Cryptography;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// The first packet of a session, sent unencrypted: the client's public key, signed with the
    /// matching private key. The server answers with its own public key and a new session id.
    /// </summary>
    [ProtoContract]
    public class AssymetricOpenedKeyRequest : IRequestClientPacket<AssymetricOpenedKeyAnswer>
    {
        [ProtoMember(1)]
        public ClientPacketHeader Header { get; set; }

        [ProtoMember(2)]
        public byte[] Key;

        [ProtoMember(3)]
        public byte[] Signature;

        public AssymetricOpenedKeyRequest Sign(RSA privateKey)
        {
            Signature = AssymetricCryptHelper.Sign(Key, privateKey);
            return this;
        }

        public bool Verify(RSA publicKey)
        {
            return Key != null && AssymetricCryptHelper.Verify(Key, Signature, publicKey);
        }
    }
}
