/*
 * Encrypts and decrypts UTF-8 text with AES in CBC mode and PKCS7 padding, using a key stretched
 * from a password and salt by CreateDerivedKey. Both directions derive the 32-byte key with 1000
 * iterations, so decryption recovers the text only with the same password and salt bytes; the
 * caller keeps the salt, for example one made by CreateSalt.
 */
using System.Text;
using PCLCrypto;

namespace JaldeBex.Encryption
{
    public static class Crypto
    {
        public static byte[] CreateSalt(int lengthInBytes)
        {
            return WinRTCrypto.CryptographicBuffer.GenerateRandom(lengthInBytes);
        }


        /// <summary>
        /// Changing keyLengthInBytes or iterations yields a different key for the same password and
        /// salt.
        /// </summary>
        public static byte[] CreateDerivedKey(string password, byte[] salt, int keyLengthInBytes = 32, int iterations = 1000)
        {
            return NetFxCrypto.DeriveBytes.GetBytes(password, salt, iterations, keyLengthInBytes);
        }

        public static byte[] EncryptAes(string data, string password, byte[] salt)
        {
            var derivedKey = CreateDerivedKey(password, salt, 32, 1000);
            var symKey = WinRTCrypto.SymmetricKeyAlgorithmProvider
                .OpenAlgorithm(SymmetricAlgorithmName.Aes, SymmetricAlgorithmMode.Cbc, SymmetricAlgorithmPadding.PKCS7)
                .CreateSymmetricKey(derivedKey);
            return WinRTCrypto.CryptographicEngine.Encrypt(symKey, Encoding.UTF8.GetBytes(data), null);
        }

        public static string DecryptAes(byte[] data, string password, byte[] salt)
        {
            var derivedKey = CreateDerivedKey(password, salt, 32, 1000);
            var symKey = WinRTCrypto.SymmetricKeyAlgorithmProvider
                .OpenAlgorithm(SymmetricAlgorithmName.Aes, SymmetricAlgorithmMode.Cbc, SymmetricAlgorithmPadding.PKCS7)
                .CreateSymmetricKey(derivedKey);
            var decrypted = WinRTCrypto.CryptographicEngine.Decrypt(symKey, data, null);
            return Encoding.UTF8.GetString(decrypted, 0, decrypted.Length);
        }
    }
}
