/*
 * Kills or detects processes by name, looking them up with Process.GetProcessesByName, which takes
 * the name without the .exe extension.
 */
using System.Diagnostics;

namespace DaldaRen.Tools
{
    public class ProcessHelper
    {
        public static void KillProcess(string processName)
        {
            Process[] processes = Process.GetProcessesByName(processName);
            foreach (Process process in processes)
            {
                try
                {
                    // A process that has already exited or cannot be killed is skipped silently,
                    // and the loop goes on to the rest.
                    process.Kill();
                }
                catch { }
            }
        }

        public static bool ProcessIsRunning(string processName)
        {
            Process[] processes = Process.GetProcessesByName(processName);
            // GetProcessesByName returns an empty array when nothing matches, so the Length test
            // decides the result.
            if (processes != null)
                return processes.Length > 0;
            else
                return false;
        }
    }
}
