/*
 * Switches the calling thread to another account's credentials for network access while an
 * instance is alive. The constructor logs on with the given user name, password and machine,
 * impersonates the returned token and closes the token handle. Dispose reverts the thread to its
 * own identity, so use an instance in a using block on one thread, since impersonation and
 * RevertToSelf both act on the calling thread.
 */
using System;
using System.Runtime.InteropServices;

namespace DaldaRen.Tools
{
    /// <summary>
    /// 共享方式
    /// </summary>
    public class SharedFolderTool : IDisposable
    {
        // 加载所需的DLL
        [DllImport("advapi32.dll", EntryPoint = "LogonUser", SetLastError = true)]
        private static extern bool LogonUser(string pszUsername, string pszDomain, string pszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", CharSet = CharSet.Auto)]
        private static extern bool CloseHandle(IntPtr handle);

        [DllImport("Advapi32.DLL", SetLastError = true)]
        private static extern bool ImpersonateLoggedOnUser(IntPtr hToken);

        [DllImport("Advapi32.DLL")]
        private static extern bool RevertToSelf();

        //        LogonUser函数参数说明 
        //
        //        pszUsername:     用户名
        //        pszDomain:          域名，计算机名，IP
        //        pszPassword:      密码
        //        dwLogonType:      登陆方式，LOGON32_LOGON_NETWORK_CLEARTEXT、LOGON32_LOGON_NEW_CREDENTIALS等
        //        dwLogonProvider:  登陆提供器，LOGON32_PROVIDER_DEFAULT等
        //        phToken:             登陆返回的用户标识
        //
        //              登录类型--------------------意义
        //              LOGON32_LOGON_INTERACTIVE   以交互式的方式登录，系统保留身份验证信息 
        //              LOGON32_LOGON_NETWORK 以网络方式登录，系统不保留身份验证信息 
        //              LOGON32_LOGON_BATCH     批量登录 
        //              LOGON32_LOGON_SERVICE 作为服务登录 
        // 
        //              登录提供器类型------------------------意义 
        //              LOGON32_PROVIDER_DEFAULT 使用默认的操作系统登录，可以避免登录问题 
        //              LOGON32_PROVIDER_WINNT35 Windows NT3.5 
        //              LOGON32_PROVIDER_WINNT40 Windows NT4.0 
        //              LOGON32_PROVIDER_WINNT50 Windows NT5.0 
        const int LOGON32_PROVIDER_DEFAULT = 0;
        /// <summary>
        /// Logon type 9 makes a token whose credentials are used only for outgoing network
        /// connections, while the thread keeps its local identity.
        /// </summary>
        const int LOGON32_LOGON_NEWCREDENTIALS = 9;

        public SharedFolderTool(string username, string password, string ip)
        {
            IntPtr token = new IntPtr(0);
            try
            {
                // The ip argument goes into the domain slot, so the account is qualified by that
                // machine name or address.
                bool ret = LogonUser(username, ip, password, LOGON32_LOGON_NEWCREDENTIALS, LOGON32_PROVIDER_DEFAULT, ref token);
                if (ret == true)
                {
                    if (!ImpersonateLoggedOnUser(token))
                    {
                        // GetLastWin32Error reads this code because ImpersonateLoggedOnUser, like
                        // LogonUser, declares SetLastError = true.
                        int errorId = Marshal.GetLastWin32Error();
                        throw new Exception("ImpersonateLoggedOnUser error;Code=" + errorId);
                    }
                }
                else
                {
                    // A false return from LogonUser leaves the reason in the thread's last Win32
                    // error, which this reads before any other call can overwrite it.
                    int errorId = Marshal.GetLastWin32Error();
                    throw new Exception("LogonUser error;Code=" + errorId);
                }
            }
            finally
            {
                // Runs on success and on both throws, so the token handle is released in every
                // case; the token stays zero when LogonUser never filled it.
                if (token != IntPtr.Zero)
                {
                    CloseHandle(token);
                }
            }
        }

        /// <summary>
        /// Guards against a second Dispose calling RevertToSelf again.
        /// </summary>
        private bool disposed;

        // Protected implementation of Dispose pattern.
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                RevertToSelf();

                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
