/*
 * Encrypts strings with DES, encodes the ciphertext as uppercase hex, and reverses that. The
 * one-argument overloads pass a fixed built-in key string to the two-argument ones. Key and IV are
 * both derived from the key string by the same steps, so Decrypt recovers only text that Encrypt
 * produced with the same key string.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Web.Security;

namespace DaldaRen.Tools
{
    /// <summary>
    /// DES 对称加密解密
    /// </summary>
    public class DESEncrypt
    {
        /// <summary>
        ///  DES 加密
        /// </summary>
        /// <param name="Text">待加密文本</param>
        /// <returns>加密后的文本</returns>
        public static string Encrypt(string Text)
        {
            return Encrypt(Text, "DES_KEY_PLACEHOLDER");
        }
        /// <summary>
        ///  DES 加密
        /// </summary>
        /// <param name="Text">待加密文本</param>
        /// <param name="sKey">加密key</param>
        /// <returns>加密后的文本</returns>
        public static string Encrypt(string Text, string sKey)
        {
            //DESCryptoServiceProvider DES对称算法的加密服务提供类
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            // Encoding.Default is the platform's default code page, and Decrypt uses the same
            // encoding. Characters it cannot represent do not survive the round trip.
            byte[] inputByteArray = Encoding.Default.GetBytes(Text);
            // Takes the MD5 of sKey as a hex string and uses its first 8 characters as ASCII
            // bytes, giving the 8-byte key DES requires. The IV below is built the same way, so
            // key and IV are equal.
            des.Key = ASCIIEncoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            des.IV = ASCIIEncoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            var ms = new MemoryStream();
            var cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // Writes the padded final block; for example, a 3-byte input yields 8 ciphertext
            // bytes, which become 16 hex characters.
            cs.FlushFinalBlock();
            var ret = new StringBuilder();
            foreach (byte b in ms.ToArray())
            {
                // Each byte becomes two uppercase hex digits, so 10 becomes "0A".
                ret.AppendFormat("{0:X2}", b);
            }
            return ret.ToString();
        }
        /// <summary>
        /// DES 解密
        /// </summary>
        /// <param name="Text">待解密的文本</param>
        /// <returns>解密后的文本</returns>
        public static string Decrypt(string Text)
        {
            // Null or empty input returns "" instead of reaching the hex parser in the
            // two-argument overload.
            if (!string.IsNullOrEmpty(Text))
            {
                return Decrypt(Text, "DES_KEY_PLACEHOLDER");
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// DES 解密
        /// </summary>
        /// <param name="Text">待解密的文本</param>
        /// <param name="sKey">解密key(与加密密匙相同)</param>
        /// <returns>解密后的文本</returns>
        public static string Decrypt(string Text, string sKey)
        {
            var des = new DESCryptoServiceProvider();
            int len;
            // Each byte comes from two hex characters, and integer division drops an odd trailing
            // character. A non-hex pair makes Convert.ToInt32 throw FormatException.
            len = Text.Length / 2;
            var inputByteArray = new byte[len];
            int x, i;
            for (x = 0; x < len; x++)
            {
                i = Convert.ToInt32(Text.Substring(x * 2, 2), 16);
                inputByteArray[x] = (byte)i;
            }
            des.Key = ASCIIEncoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            des.IV = ASCIIEncoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            var ms = new MemoryStream();
            var cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // A wrong key or corrupted data usually fails here, because the padding check throws
            // CryptographicException.
            cs.FlushFinalBlock();

            return Encoding.Default.GetString(ms.ToArray());
        }
    }
}
