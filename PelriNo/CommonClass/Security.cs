/*
 * Encrypts and decrypts strings with TripleDES. Both directions build the same cipher from the key
 * string through CreateTripleDES, so a value decrypts only with the exact key string used to
 * encrypt it.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace PelriNo.CommonClass
{
    // TripleDES (see Assets/TripleDES_Decrypt.cs): key = MD5 hash of the UTF-8 key string (16 bytes),
    // ECB mode, PKCS7 padding, UTF-8 plain text, Base64 cipher text.
    public class Security
    {
        public static string Encrypt(string toEncrypt, string key)
        {
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
            using (TripleDES tdes = CreateTripleDES(key))
            using (ICryptoTransform transform = tdes.CreateEncryptor())
            {
                byte[] resultArray = transform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                return Convert.ToBase64String(resultArray, 0, resultArray.Length);
            }
        }

        public static string Decrypt(string cipherString, string key)
        {
            // Null or empty cipher text returns an empty string instead of failing; text that is
            // not Base64 makes FromBase64String throw FormatException.
            if (string.IsNullOrEmpty(cipherString))
                return "";
            byte[] toDecryptArray = Convert.FromBase64String(cipherString);
            using (TripleDES tdes = CreateTripleDES(key))
            using (ICryptoTransform transform = tdes.CreateDecryptor())
            {
                byte[] resultArray = transform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
                return Encoding.UTF8.GetString(resultArray);
            }
        }

        static TripleDES CreateTripleDES(string key)
        {
            TripleDES tdes = TripleDES.Create();
            // The 16-byte MD5 digest is taken as a two-key TripleDES key; with ECB mode no IV is
            // involved.
            tdes.Key = MD5.HashData(Encoding.UTF8.GetBytes(key));
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;
            return tdes;
        }
    }
}
