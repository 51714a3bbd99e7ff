using System;

namespace DaldaRen.Tools
{
    public class DateTimeConvertor
    {
    
        /// <summary>
        /// Unix time_t 时间戳转换成时间
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static DateTime GetTime(string timeStamp)
        {
            DateTime dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); // UTC 起点，结果再转当地时区
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dateTimeStart.Add(toNow).ToLocalTime();
        }
        /// <summary>
        /// 时间转换成Unix time_t 时间戳
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static int ConvertDateTimeInt(DateTime time)
        {
            DateTime dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); // UTC 起点，time 先转 UTC
            return (Int32)(time.ToUniversalTime() - dateTimeStart).TotalSeconds;
        }
    }

}
