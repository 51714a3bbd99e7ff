/*
 * Reads and sets the machine's local clock through the Win32 local-time calls, with SystemTime
 * mirroring the native structure they fill. SystemTiming downloads the current time as JSON from a
 * public time service, converts its datetime field and writes it as the local time.
 */
using System;

using Newtonsoft.Json;
using System.Net;

namespace DaldaRen.Tools
{
    /// <summary>
    /// 表示一个时间点
    /// </summary>
    public struct SystemTime
    {
        /// <summary>
        /// Field order and ushort widths must match the Win32 SYSTEMTIME layout, since the struct
        /// is passed by reference to the native calls.
        /// </summary>
        public ushort Year;
        public ushort Month;
        public ushort DayOfWeek;
        public ushort Day;
        public ushort Hour;
        public ushort Minute;
        public ushort Second;
        public ushort Milliseconds; 

        /// <summary>
        /// 将当前实例转换为DateTime
        /// </summary>
        /// <returns>DateTime</returns>
        public DateTime ToDateTime()
        {
            // DayOfWeek is not used here. Fields left at zero, as in a default instance, make this
            // constructor throw because month and day start at 1.
            return new DateTime(Year, Month, Day, Hour, Minute, Second, Milliseconds);
        }

    }
    /// <summary>
    /// 时间状态
    /// </summary>
    public class SystemDatetimeHelper
    {
        [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
        public static extern bool SetLocalTime(ref SystemTime sysTime);

        [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
        public static extern bool GetLocalTime(ref SystemTime sysTime);

        /// <summary>
        /// 获取当前系统时间
        /// </summary>
        /// <returns>DateTime</returns>
        public static DateTime GetSystemDatetime()
        {
            var sysTime = new SystemTime();
            GetLocalTime(ref sysTime);
            return sysTime.ToDateTime();
        }

        /// <summary>
        /// 校准系统时间
        /// </summary>
        public static bool SystemTiming()
        {
            bool bRet = false;
            string uri = @"https://worldtimeapi.org/api/timezone/Asia/Shanghai";

            using (var webClient = new WebClient())
            {
                try
                {
                    string strResult = webClient.DownloadString(uri);
                    dynamic dt = JsonConvert.DeserializeObject(strResult);

                    // The dynamic member is converted to DateTime at run time; a missing or
                    // unconvertible field throws and ends in the catch below.
                    DateTime now = dt.datetime;

                    bRet = SetSystemTime(now);
                }
                catch (Exception)
                {
                    // Network, parse and conversion failures all surface as a false return rather
                    // than an exception.
                    bRet = false;
                }
            }

            return bRet;
        }

        /// <summary>
        /// 设置系统时间
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private static bool SetSystemTime(DateTime time)
        {
            // Milliseconds stays 0, and the values are applied as local time exactly as they sit
            // in the DateTime.
            var sysTime = new SystemTime
            {
                Year = (ushort)time.Year,
                Month = (ushort)time.Month,
                Day = (ushort)time.Day,
                Hour = (ushort)time.Hour,
                Minute = (ushort)time.Minute,
                Second = (ushort)time.Second
            };
            return SetLocalTime(ref sysTime);
        }
    }
}
