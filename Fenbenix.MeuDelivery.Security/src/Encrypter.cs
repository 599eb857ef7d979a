using System;
using System.Security.Cryptography;
using System.Text;

namespace Fenbenix.MeuDelivery.Security
{
    public static class Encrypter
    {
        /// <summary>
        /// Both methods hash this text's UTF-8 bytes into the key, so ciphertext decrypts only
        /// while it stays unchanged.
        /// </summary>
        private const string _KEY = @"YOUR_ENCRYPTION_KEY_HERE";
        public static string Encrypt(string source)
        {
            using (var tdes = new TripleDESCryptoServiceProvider())
            {
                using (var md5 = new MD5CryptoServiceProvider())
                {
                    // MD5 gives 16 bytes, which TripleDES takes as a two-part key.
                    var key = md5.ComputeHash(Encoding.UTF8.GetBytes(_KEY));
                    tdes.Key = key;
                    // ECB needs no IV, so equal input yields equal output.
                    tdes.Mode = CipherMode.ECB;

                    var buffer = Encoding.UTF8.GetBytes(source);

                    // Default padding fills the final 8-byte block: 5 input bytes become 8 cipher
                    // bytes, which is 12 Base64 characters.
                    return Convert.ToBase64String(tdes.CreateEncryptor().TransformFinalBlock(buffer, 0, buffer.Length));
                }
            }
        }

        public static string Decrypt(string encrypt)
        {
            using (var tdes = new TripleDESCryptoServiceProvider())
            {
                using (var md5 = new MD5CryptoServiceProvider())
                {
                    var key = md5.ComputeHash(Encoding.UTF8.GetBytes(_KEY));

                    tdes.Key = key;
                    tdes.Mode = CipherMode.ECB;

                    // Invalid Base64 throws here, before decryption.
                    var buffer = Convert.FromBase64String(encrypt);

                    // A different key or corrupted data usually fails the padding check and
                    // throws.
                    return Encoding.UTF8.GetString(tdes.CreateDecryptor().TransformFinalBlock(buffer, 0, buffer.Length));
                }
            }
        }
    }
}
