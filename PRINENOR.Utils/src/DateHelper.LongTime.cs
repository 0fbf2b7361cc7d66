using System;
using System.Globalization;

namespace PRINENOR.Utils
{
    public static partial class DateHelper
    {
        /// <summary>
        /// 精确到分钟的日期时间字符串，如 "2024-03-15 08:30"。
        /// </summary>
        public static string GetLongTimeString_PrecisionToMinute(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }
    }
}
