/*
 * Reads and writes string values in one INI file through the Win32 profile-string APIs. The path
 * is fixed at construction, and each call hands it to the API, so no handle or cache is held
 * between calls.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace DaldaRen.Tools
{
    /// <summary>
    /// INI操作工具类。
    /// </summary>
    public class IniFileHelper
    {
        #region Win API
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);
        #endregion

        /// <summary>
        /// A bare file name with no directory is resolved by Windows against the Windows directory,
        /// not the working directory.
        /// </summary>
        public string Path;//INI文件名

        //类的构造函数，传递INI文件名
        public IniFileHelper(string FilePath)
        {
            Path = FilePath;
        }

        /// <summary>
        /// 写INI文件
        /// </summary>
        /// <param name="Secton">项目名称(如 [TypeName] )</param>
        /// <param name="Key">键</param>
        /// <param name="Value">值</param>
        public void IniWriteValue(string Secton, string Key, string Value)
        {
            // Per the Win32 API, a null Key removes the whole section and a null Value removes
            // just that key.
            WritePrivateProfileString(Secton, Key, Value, this.Path);
        }
        /// <summary>
        /// 读取INI文件
        /// </summary>
        /// <param name="Section">项目名称(如 [TypeName] )</param>
        /// <param name="Key">键</param>
        /// <returns></returns>
        public string IniReadValue(string Section, string Key)
        {
            // The 255-character buffer holds at most 254 characters plus the terminator, so longer
            // values come back truncated; a missing section or key yields the empty default.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", temp, 255, this.Path);
            return temp.ToString();
        }
    }
}
