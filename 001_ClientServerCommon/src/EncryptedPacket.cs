using System;
using System.IO;
using System.Security.Cryptography;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// A packet encrypted for the holder of one RSA key and signed by the sender. The inner packet
    /// (with its type id) is AES-encrypted; when no shared symmetric key is given, a fresh AES key
    /// is made for the packet and carried RSA-encrypted in EncryptedKey.
    /// </summary>
    [ProtoContract]
    public class EncryptedPacket
    {
        [ProtoMember(1)]
        public Guid SessionId;

        [ProtoMember(2)]
        public byte[] EncryptedKey;

        [ProtoMember(3)]
        public byte[] IV;

        [ProtoMember(4)]
        public byte[] Data;

        [ProtoMember(5)]
        public byte[] Signature;

        /// <param name="publicKey">the key of the receiver; not needed when symmetricKey is given</param>
        /// <param name="symmetricKey">an AES key both sides hold, or null for a fresh key per packet</param>
        public static EncryptedPacket Encrypt(object packet, Guid sessionId, RSA publicKey, byte[] symmetricKey)
        {
            var key = symmetricKey ?? RandomNumberGenerator.GetBytes(32);
            var iv = RandomNumberGenerator.GetBytes(16);
            return new EncryptedPacket
            {
                SessionId = sessionId,
                EncryptedKey = symmetricKey == null ? AssymetricCryptHelper.Encrypt(key, publicKey) : null,
                IV = iv,
                Data = SymmetricCryptHelper.Encrypt(PacketSerializer.ToBytes(packet), key, iv)
            };
        }

        public EncryptedPacket Sign(RSA privateKey)
        {
            Signature = AssymetricCryptHelper.Sign(SignedBytes(), privateKey);
            return this;
        }

        public bool Verify(RSA publicKey)
        {
            return AssymetricCryptHelper.Verify(SignedBytes(), Signature, publicKey);
        }

        /// <summary>The inner packet; symmetricKey must be the one it was encrypted with, or null.</summary>
        public object DecryptData(RSA privateKey, byte[] symmetricKey)
        {
            var key = symmetricKey ?? AssymetricCryptHelper.Decrypt(EncryptedKey, privateKey);
            return PacketSerializer.FromBytes(SymmetricCryptHelper.Decrypt(Data, key, IV));
        }

        private byte[] SignedBytes()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(SessionId.ToByteArray());
                foreach (var part in new[] { EncryptedKey, IV, Data })
                {
                    writer.Write(part?.Length ?? 0);
                    writer.Write(part ?? Array.Empty<byte>());
                }
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
