using System;

namespace PRINENOR.Utils
{
    public static partial class DateHelper
    {
        /// <summary>
        /// 精确到分钟的长日期时间串 yyyy-MM-dd HH:mm（用于 SQL 条件中的时间比较）。
        /// </summary>
        public static string GetLongTimeString_PrecisionToMinute(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
