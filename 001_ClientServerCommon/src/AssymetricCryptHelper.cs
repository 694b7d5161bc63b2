using System.Security.Cryptography;

namespace ClientServerCommon
{
    /// <summary>
    /// RSA keys and the RSA operations of the protocol: public keys travel as PKCS#1 RSAPublicKey
    /// bytes, signatures are SHA-256 with PKCS#1 v1.5 padding, encryption is OAEP (SHA-1).
    /// </summary>
    public static class AssymetricCryptHelper
    {
        public static byte[] ExportPublicKey(RSACryptoServiceProvider rsa)
        {
            return rsa.ExportRSAPublicKey();
        }

        /// <summary>An RSA object holding only the given public key: it can encrypt and verify.</summary>
        public static RSACryptoServiceProvider GetPublicCryptor(byte[] publicKey)
        {
            var rsa = new RSACryptoServiceProvider();
            rsa.ImportRSAPublicKey(publicKey, out _);
            return rsa;
        }

        public static byte[] Sign(byte[] data, RSA privateKey)
        {
            return privateKey.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }

        public static bool Verify(byte[] data, byte[] signature, RSA publicKey)
        {
            return signature != null && publicKey.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }

        public static byte[] Encrypt(byte[] data, RSA publicKey)
        {
            return publicKey.Encrypt(data, RSAEncryptionPadding.OaepSHA1);
        }

        public static byte[] Decrypt(byte[] data, RSA privateKey)
        {
            return privateKey.Decrypt(data, RSAEncryptionPadding.OaepSHA1);
        }
    }
}
