using System;
using System.Security.Cryptography;
using System.Text;

namespace JalreRia
{
    /// <summary>
    /// Hashing and encoding helpers for the ad-report requests: MD5 as hex, URL encoding (RFC
    /// 3986, upper-case escapes) and the XOR of a text with a key.
    /// </summary>
    public static class EncryptUtil
    {
        public static string MD5Encrypt(string strText)
        {
            if (strText == null)
                strText = string.Empty;
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(strText));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                for (int i = 0; i < hash.Length; ++i)
                    sb.Append(hash[i].ToString("X2"));
                return sb.ToString();
            }
        }

        public static string UrlEncode(string strText)
        {
            if (string.IsNullOrEmpty(strText))
                return string.Empty;
            return Uri.EscapeDataString(strText);
        }

        /// <summary>UTF-8 bytes of strText, each XORed with the key's bytes in turn.</summary>
        public static byte[] SimpleXor(string strText, string strKey)
        {
            byte[] data = Encoding.UTF8.GetBytes(strText ?? string.Empty);
            byte[] key = Encoding.UTF8.GetBytes(strKey ?? string.Empty);
            if (key.Length == 0)
                return data;
            for (int i = 0; i < data.Length; ++i)
                data[i] = (byte)(data[i] ^ key[i % key.Length]);
            return data;
        }
    }
}
