/*
 * Returns the uppercase hexadecimal MD5 digest of a string, as produced by FormsAuthentication,
 * either in full at 32 characters or as a 16-character slice. Any code other than 16 or 32 yields
 * an empty string.
 */
using System.Security.Cryptography;
using System.Web.Security;

namespace DaldaRen.Tools
{
    public class Md5Helper
    {
        /// <summary>
        /// 按照16位或者32位 加密字符串
        /// </summary>
        /// <param name="str">要加密字符串</param>
        /// <param name="code">代表加密位数为16位或者32位</param>
        /// <returns></returns>
        public static string MD5(string str, int code)
        {
            string strEncrypt = string.Empty;

            #region 16位加密
            // Takes the 16 characters that start at index 8, which is the middle half of the
            // 32-character digest.
            if (code == 16)
            {
                //截取加密字符串
                strEncrypt = FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").Substring(8, 16);
            }
            #endregion

            #region 32位加密
            if (code == 32)
            {
                //直接对密码进行加密
                strEncrypt = FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5");
            }
            #endregion

            return strEncrypt;
        }
    }
}
