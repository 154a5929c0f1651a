using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CyraLor
{
    /// <summary>
    /// AES-256 string encryption for the messages exchanged with the licence server: the key is
    /// the SHA-256 of the key text, the output is Base64 of a random IV followed by the cipher text.
    /// </summary>
    public static class Crypto
    {
        /// <summary>
        /// The key the licence server encrypts its replies with; it shares the one the requests
        /// are encrypted with.
        /// </summary>
        public static string DKey => "ENCRYPTION_KEY_PLACEHOLDER";

        public static string EncryptString(string text, string key)
        {
            using (Aes aes = CreateAes(key))
            using (MemoryStream output = new MemoryStream())
            {
                output.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    crypto.Write(plain, 0, plain.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string DecryptString(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = CreateAes(key))
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
                }
            }
        }

        private static Aes CreateAes(string key)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha256 = SHA256.Create())
            {
                aes.Key = sha256.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            return aes;
        }
    }
}
