// Stand-in for PCLCrypto, which no registry serves: only the members JaldeBex.Encryption.Crypto calls,
// handing the work on to System.Security.Cryptography. A null IV means an all-zero IV, both ways.
using System;
using System.Security.Cryptography;

namespace PCLCrypto
{
    public enum SymmetricAlgorithmName { Aes }
    public enum SymmetricAlgorithmMode { Cbc }
    public enum SymmetricAlgorithmPadding { PKCS7 }

    public interface ICryptographicKey
    {
        byte[] KeyMaterial { get; }
    }

    public static class WinRTCrypto
    {
        public static class CryptographicBuffer
        {
            public static byte[] GenerateRandom(int length) => RandomNumberGenerator.GetBytes(length);
        }

        public static class SymmetricKeyAlgorithmProvider
        {
            /// <summary>
            /// The arguments are ignored and AES with CBC and PKCS7 is always used, where PCLCrypto
            /// opens the algorithm named; these enums offer no other values.
            /// </summary>
            public static SymmetricKeyAlgorithm OpenAlgorithm(SymmetricAlgorithmName name, SymmetricAlgorithmMode mode, SymmetricAlgorithmPadding padding)
                => new SymmetricKeyAlgorithm();
        }

        public static class CryptographicEngine
        {
            public static byte[] Encrypt(ICryptographicKey key, byte[] data, byte[] iv)
            {
                using var aes = CreateAes(key);
                return aes.EncryptCbc(data, iv ?? new byte[16], PaddingMode.PKCS7);
            }

            public static byte[] Decrypt(ICryptographicKey key, byte[] data, byte[] iv)
            {
                using var aes = CreateAes(key);
                return aes.DecryptCbc(data, iv ?? new byte[16], PaddingMode.PKCS7);
            }

            private static Aes CreateAes(ICryptographicKey key)
            {
                var aes = Aes.Create();
                aes.Key = key.KeyMaterial;
                return aes;
            }
        }
    }

    public class SymmetricKeyAlgorithm
    {
        public ICryptographicKey CreateSymmetricKey(byte[] keyMaterial) => new SymmetricKey((byte[])keyMaterial.Clone());

        private class SymmetricKey : ICryptographicKey
        {
            public SymmetricKey(byte[] keyMaterial) { KeyMaterial = keyMaterial; }
            public byte[] KeyMaterial { get; }
        }
    }

    public static class NetFxCrypto
    {
        public static class DeriveBytes
        {
            public static byte[] GetBytes(string password, byte[] salt, int iterations, int countBytes)
                => Rfc2898DeriveBytes.Pbkdf2(password, salt, iterations, HashAlgorithmName.SHA1, countBytes);
        }
    }
}
