/*
 * Checks whether strings parse as a date, decimal or int under the current culture, or match a
 * mobile number pattern. Null input returns false from every check.
 */
using System;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 数据格式校验。
    /// </summary>
    public static class DataValidator
    {
        /// <summary>
        /// 是否为有效的日期时间字符串。
        /// </summary>
        public static bool IsDateTime(string value)
        {
            DateTime result;
            return DateTime.TryParse(value, out result);
        }

        /// <summary>
        /// 是否为有效的数值（小数）字符串。
        /// </summary>
        public static bool IsDecimal(string value)
        {
            decimal result;
            return decimal.TryParse(value, out result);
        }

        /// <summary>
        /// 是否为有效的整数字符串。
        /// </summary>
        public static bool IsInt(string value)
        {
            int result;
            return int.TryParse(value, out result);
        }

        /// <summary>
        /// 是否为手机号（1 开头的 11 位数字）。
        /// </summary>
        public static bool IsMobile(string value)
        {
            // An 11-digit string that starts with 1 passes; strings of 10 or 12 digits fail.
            return value != null && System.Text.RegularExpressions.Regex.IsMatch(value, @"^1\d{10}$");
        }
    }
}
