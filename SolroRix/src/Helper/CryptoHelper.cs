using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SolroRix.Helper
{
    /// <summary>
    /// Class to crypto the string
    /// </summary>
    internal static class CryptoHelper
    {
        /// <summary>
        /// The ASCII bytes of this string become the AES key, so it must be 16, 24 or 32 characters
        /// long, and Encrypt and Decrypt must share it.
        /// </summary>
        private const string EncryptionKey = "<ENCRYPTION-KEY-PLACEHOLDER-32B>";

        /// <summary>
        /// Its ASCII bytes become the IV, which AES requires to be exactly 16 bytes.
        /// </summary>
        private const string InitializationVector = "<IV-PLACEHOLDER>";

        #region Methods

        /// <summary>
        /// Encryption
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static byte[] Encrypt(string text)
        {
            byte[] encrypted;

            // The provider's defaults are CBC with PKCS7 padding, so the output is the UTF-8 text
            // rounded up to the next 16 bytes: 5 bytes give 16, and 16 bytes give 32.
            using (var aes = new AesCryptoServiceProvider())
            {
                aes.Key = Encoding.ASCII.GetBytes(EncryptionKey);
                aes.IV = Encoding.ASCII.GetBytes(InitializationVector);

                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (var msEncrypt = new MemoryStream())
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    using (var swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(text);
                    }

                    // Read only after the writer is disposed, because closing it closes the
                    // CryptoStream, which writes the final padded block; ToArray still works on
                    // the closed MemoryStream.
                    encrypted = msEncrypt.ToArray();
                }
            }

            return encrypted;
        }

        /// <summary>
        /// Decrypts the specified bytes to the string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static string Decrypt(byte[] value)
        {
            // Declare the string used to hold
            // the decrypted text.
            string plaintext = string.Empty;

            // Create an AES provider
            // with the specified key and IV.
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            {
                aes.Key = Encoding.ASCII.GetBytes(EncryptionKey);
                aes.IV = Encoding.ASCII.GetBytes(InitializationVector);

                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                // Input made with another key or IV, or cut short, fails with a
                // CryptographicException while reading.
                using (var msDecrypt = new MemoryStream(value))
                       using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                       using (var srDecrypt = new StreamReader(csDecrypt))
                    plaintext = srDecrypt.ReadToEnd();
            }
            return plaintext;
        }

        #endregion
    }
}
