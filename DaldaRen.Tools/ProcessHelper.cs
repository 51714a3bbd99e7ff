using System.Diagnostics;

namespace DaldaRen.Tools
{
    public class ProcessHelper
    {
        public static void KillProcess(string processName)
        {
            Process[] killProcess = Process.GetProcessesByName(processName);
            foreach (Process killpro in killProcess)
            {
                try
                {
                    killpro.Kill();
                }
                catch { }
            }
        }

        public static bool ProcessIsRunning(string processName)
        {
            Process[] killProcess = Process.GetProcessesByName(processName);
            if (killProcess != null)
                return killProcess.Length > 0 ? true : false;
            else
                return false;
        }
    }
}
