using System;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 数据格式校验。
    /// </summary>
    public static partial class DataValidator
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
    }
}
