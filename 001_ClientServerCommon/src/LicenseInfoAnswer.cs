using System.Security.Cryptography;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>The subscription and the purchased packs of a serial key, each encrypted for the client's RSA key.</summary>
    [ProtoContract]
    public class LicenseInfoAnswer
    {
        /// <summary>A SubscriptionInfo encrypted for the client (EncryptedPacket.Encrypt with the client's public key).</summary>
        [ProtoMember(1)]
        public EncryptedPacket EncryptedSubscriptionInfo;

        /// <summary>A PurchasedPacksInfo encrypted for the client.</summary>
        [ProtoMember(2)]
        public EncryptedPacket EncryptedPurchasedPacksInfo;

        /// <param name="decryptor">the client's private key</param>
        public SubscriptionInfo SubscriptionInfo(RSACryptoServiceProvider decryptor)
        {
            return (SubscriptionInfo)EncryptedSubscriptionInfo.DecryptData(decryptor, null);
        }

        /// <param name="decryptor">the client's private key</param>
        public PurchasedPacksInfo PurchasedPacksInfo(RSACryptoServiceProvider decryptor)
        {
            return (PurchasedPacksInfo)EncryptedPurchasedPacksInfo.DecryptData(decryptor, null);
        }
    }
}
