/*
 * Appends failure entries to a text file in the application's base directory, each prefixed with
 * the current time. Save turns an exception into one entry holding its message and stack trace.
 */
using System;
using System.IO;

namespace DaldaRen.Tools
{
    /// <summary>
    /// 记录系统失败，方便排查
    /// </summary>
    public static class SystemFailure
    {
        public static string FileName { get { return FailureFileName; } }
        /// <summary>
        /// The path is fixed once, when the class is first used.
        /// </summary>
        private static string FailureFileName = string.Format("{0}{1}", AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "AQASFailure.txt");
        private static object write_lock = new object();

        public static void Save(Exception exp)
        {
            WriteLine(string.Format("{0}\r\n{1}", exp.Message, exp.StackTrace));
        }

        public static void WriteLine(string message)
        {
            // The lock keeps appends from different threads of this process from interleaving.
            lock (write_lock)
            {
                // Any write error is swallowed, so logging never throws back to the caller.
                try
                {
                    File.AppendAllText(FailureFileName, string.Format("---< {0} >---  {1}\r\n", DateTime.Now, message));
                }
                catch { }
            }
        }

    }
}
