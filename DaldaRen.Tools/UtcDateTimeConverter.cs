using System;
using System.Globalization;

namespace DaldaRen.Tools
{
    /// <summary>
    /// UTC时间转换器
    /// </summary>
    public static class UtcDateTimeConverter
    {
        /// <summary>
        ///  将 UTC 时间转换为字符串（ISO 8601 格式）
        /// </summary>
        /// <param name="utcDateTime">utc 时间</param>
        /// <returns>字符串</returns>
        /// <exception cref="ArgumentException"></exception>
        public static string ToUtcString(DateTime utcDateTime)
        {
            // Local and Unspecified values are both rejected, so callers must build the value with
            // DateTimeKind.Utc, e.g. DateTime.UtcNow.
            if (utcDateTime.Kind != DateTimeKind.Utc)
                throw new ArgumentException("输入必须是 UTC 时间", nameof(utcDateTime));

            // Output looks like 2024-01-02T03:04:05.0000000Z; the trailing Z is what lets
            // FromUtcString parse it back as Utc.
            return utcDateTime.ToString("o"); // "o" 是 ISO 8601 往返格式
        }

        /// <summary>
        /// 从字符串解析 UTC 时间（ISO 8601 格式）
        /// </summary>
        /// <param name="utcString">utc字符串</param>
        /// <returns>utc 时间</returns>
        /// <exception cref="FormatException"></exception>
        public static DateTime FromUtcString(string utcString)
        {
            // RoundtripKind keeps the Kind from the text: "...Z" gives Utc, an offset such as
            // "+08:00" gives Local, no suffix gives Unspecified. A null string throws
            // ArgumentNullException and bad text throws FormatException.
            DateTime parsedTime = DateTime.Parse(utcString, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            // Text with an offset, even "+00:00", fails here because it parses as Local, not Utc.
            if (parsedTime.Kind != DateTimeKind.Utc)
                throw new FormatException("字符串不表示有效的 UTC 时间");

            return parsedTime;
        }
    }
}
