/*
 * Checks that EncryptAes and DecryptAes round-trip with the same password and salt, and that a
 * wrong password or a different salt does not give the plain text back.
 */
using System.Security.Cryptography;
using JaldeBex.Encryption;
using Xunit;

namespace UnrealEstate.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void TextEncryptedWithAPasswordAndSaltDecryptsToTheSameText()
        {
            var salt = Crypto.CreateSalt(16);
            var encrypted = Crypto.EncryptAes("Unreal Estate: 42 points", "secret", salt);

            // The encrypted bytes must not simply be the UTF-8 text.
            Assert.NotEqual("Unreal Estate: 42 points", System.Text.Encoding.UTF8.GetString(encrypted));
            Assert.Equal("Unreal Estate: 42 points", Crypto.DecryptAes(encrypted, "secret", salt));
        }

        [Fact]
        public void AnotherPasswordOrSaltDoesNotGiveTheTextBack()
        {
            var salt = Crypto.CreateSalt(16);
            var otherSalt = Crypto.CreateSalt(16);
            Assert.NotEqual(salt, otherSalt);

            var encrypted = Crypto.EncryptAes("Unreal Estate: 42 points", "secret", salt);
            foreach (var (password, withSalt) in new[] { ("guess", salt), ("secret", otherSalt) })
            {
                // Stays null when decryption throws, which still passes the check below. A wrong
                // key may either fail the padding check or decrypt to other text, and both
                // outcomes pass.
                string text = null;
                try
                {
                    text = Crypto.DecryptAes(encrypted, password, withSalt);
                }
                catch (CryptographicException)
                {   // the padding did not check out
                }
                Assert.NotEqual("Unreal Estate: 42 points", text);
            }
        }
    }
}
