using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Component.Core.Encryption
{
    /// <summary>
    /// AES for values kept in the user's data file (trial counter, mail password). The result is
    /// Base64 of the random IV followed by the cipher text.
    /// </summary>
    public static class EncrptDecrypt
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("SignPdf.Component.Core");
        private const string SharedSecret = "SignPdf-User-Data";

        public static string EncryptStringAES(string plainText)
        {
            using (Aes aes = CreateAes())
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(plainText ?? "");
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// An empty or missing value, such as a mail password never saved, decrypts to "".
        /// </summary>
        public static string DecryptStringAES(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
                return "";
            byte[] data = Convert.FromBase64String(cipherText);
            using (Aes aes = CreateAes())
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (MemoryStream ms = new MemoryStream(data, iv.Length, data.Length - iv.Length))
                using (CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader sr = new StreamReader(cs, Encoding.UTF8))
                    return sr.ReadToEnd();
            }
        }

        private static Aes CreateAes()
        {
            Aes aes = Aes.Create();
            aes.Key = new Rfc2898DeriveBytes(SharedSecret, Salt, 1000).GetBytes(aes.KeySize / 8);
            return aes;
        }
    }
}
