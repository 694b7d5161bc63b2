/*
 * Signs and checks the server's answer to the key request over the session id's 16 bytes followed
 * by the key, so neither can be swapped without breaking the signature.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>The server's public key and the new session id, signed with the server's private key.</summary>
    [ProtoContract]
    public class AssymetricOpenedKeyAnswer
    {
        [ProtoMember(1)]
        public byte[] Key;

        [ProtoMember(2)]
        public Guid SessionId;

        [ProtoMember(3)]
        public byte[] Signature;

        public AssymetricOpenedKeyAnswer Sign(RSA privateKey)
        {
            Signature = AssymetricCryptHelper.Sign(SignedBytes(), privateKey);
            return this;
        }

        public bool Verify(RSA publicKey)
        {
            // A missing key fails at once, before any signature check.
            return Key != null && AssymetricCryptHelper.Verify(SignedBytes(), Signature, publicKey);
        }

        private byte[] SignedBytes()
        {
            return SessionId.ToByteArray().Concat(Key ?? Array.Empty<byte>()).ToArray();
        }
    }
}
