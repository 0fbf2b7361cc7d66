/*
 * Turns dates into display text.
 */
using System;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 日期相关工具：显示用的日期文本。
    /// </summary>
    public static partial class DateHelper
    {
        /// <summary>
        /// 精确到分钟的长时间串 yyyy-MM-dd HH:mm。
        /// </summary>
        public static string GetLongTimeString_PrecisionToMinute(DateTime date)
        {
            // The invariant culture keeps the separators fixed, and HH is a 24-hour clock, so 2:05
            // PM becomes 14:05.
            return date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
