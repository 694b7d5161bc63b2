using System.Security.Cryptography;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>The trial state, encrypted for the client's RSA key, and where to buy a subscription.</summary>
    [ProtoContract]
    public class TrialInfoAnswer
    {
        [ProtoMember(1)]
        public string PurchaseUrl;

        /// <summary>A TrialInfo encrypted for the client (EncryptedPacket.Encrypt with the client's public key).</summary>
        [ProtoMember(2)]
        public EncryptedPacket EncryptedTrialInfo;

        /// <param name="decryptor">the client's private key</param>
        public TrialInfo TrialInfo(RSACryptoServiceProvider decryptor)
        {
            return (TrialInfo)EncryptedTrialInfo.DecryptData(decryptor, null);
        }
    }
}
