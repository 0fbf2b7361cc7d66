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
    }
}
