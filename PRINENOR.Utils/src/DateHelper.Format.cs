using System;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 日期相关工具：显示用的日期文本。
    /// </summary>
    public static partial class DateHelper
    {
        /// <summary>
        /// 日期串 yyyy-MM-dd 为“无日期”（NULL_DATE）时返回空串，否则原样返回。
        /// </summary>
        public static string GetDateStringFormatNullDate(string date)
        {
            if (string.IsNullOrEmpty(date) || date == GetShortDateString(NULL_DATE))
            {
                return string.Empty;
            }
            return date;
        }

        /// <summary>
        /// 精确到分钟的长时间串 yyyy-MM-dd HH:mm。
        /// </summary>
        public static string GetLongTimeString_PrecisionToMinute(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
