/*
 * Reads hardware identifiers through WMI: the first processor's ProcessorId and the first physical
 * medium's trimmed SerialNumber, each returned as a string.
 */
using System;
using System.Management;

namespace DaldaRen.Tools
{
    public class HostInfoHelper
    {
        public static string GetCpuID()
        {
            string strCpuID = string.Empty;

            // Any WMI exception is swallowed, so an empty string comes back both on failure and
            // when no processor has a ProcessorId.
            try
            {
                ManagementClass mc = new ManagementClass("Win32_Processor");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    if (mo.Properties["ProcessorId"].Value == null)
                        continue;

                    strCpuID = mo.Properties["ProcessorId"].Value.ToString();
                    break;
                }
            }
            catch { }


            return strCpuID;
        }
        /// <summary>
        /// 获取硬盘ID
        /// </summary>
        /// <returns></returns>
        public static string GetHardDiskID()
        {
            string HDid = string.Empty;

            try
            {
                // Media without a SerialNumber are skipped, the first non-null one wins after
                // trimming whitespace, and errors again yield an empty string.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");

                foreach (ManagementObject mo in searcher.Get())
                {
                    if (mo["SerialNumber"] == null)
                        continue;

                    HDid = mo["SerialNumber"].ToString().Trim();
                    break;
                }
            }
            catch { }


            return HDid;
        }
    }
}
