using System.Text.RegularExpressions;

namespace PRINENOR.Utils
{
    public static partial class DataValidator
    {
        /// <summary>
        /// 是否为手机号（1 开头的 11 位数字）。
        /// </summary>
        public static bool IsMobile(string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value, @"^1\d{10}$");
        }
    }
}
