/*
 * Holds the placeholder dates stored for no date and no limit, and formats dates, turning the
 * stored no-date value back into an empty string for display.
 */
using System;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 日期相关工具。
    /// </summary>
    public static partial class DateHelper
    {
        /// <summary>
        /// 表示“无日期”的日期值（写入数据库的空日期）。
        /// </summary>
        public static readonly DateTime NULL_DATE = new DateTime(1900, 1, 1);

        /// <summary>
        /// 短日期串 yyyy-MM-dd。
        /// </summary>
        public static string GetShortDateString(DateTime date)
        {
            return date.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 表示“无期限”的日期值（如会员有效期）。
        /// </summary>
        public static readonly DateTime MAX_DATE = new DateTime(9999, 12, 31);

        /// <summary>
        /// 日期串为“无日期”（NULL_DATE）时得空串，否则原样返回。
        /// </summary>
        public static string GetDateStringFormatNullDate(string dateString)
        {
            DateTime date;
            // Only the date parts are compared, so any time of day on the NULL_DATE day counts.
            // Text that can't be parsed comes back unchanged.
            if (DateTime.TryParse(dateString, out date) && date.Date == NULL_DATE.Date)
            {
                return string.Empty;
            }
            return dateString;
        }
    }
}
