/*
 * Formats a date with a pattern the caller gives, such as "MM.dd", under the current culture.
 */
using System;

namespace PRINENOR.Utils
{
    public static partial class DateHelper
    {
        /// <summary>
        /// 按给定格式的短日期串（如 "MM.dd"）。
        /// </summary>
        public static string GetShortDateString(DateTime date, string format)
        {
            return date.ToString(format);
        }
    }
}
