
/*
 * Maps a stored debt-settled flag to a Chinese label, plain in the first overload and wrapped in
 * an HTML font tag in the second. Both return null or empty input as given, then parse the text
 * case-insensitively into CustomerDebtIsRepaied and switch on it.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// 会员欠款是否已结清的枚举
    /// </summary>
    public class CustomerDebtIsRepaiedConverter
    {
        /// <summary>
        /// 欠款是否已结清的枚举描述信息获取函数
        /// </summary>
        /// <param name="value">欠款是否已结清枚举对应的键值</param>
        /// <returns>欠款是否已结清的枚举对应描述信息</returns>
        public static string Convert_Value_ToText(string value)
        {
            // Null or empty input comes back unchanged, so a blank field stays blank instead of
            // reaching Enum.Parse, which would throw.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            // Both member names and numeric strings parse. An unknown name or whitespace-only text
            // throws ArgumentException.
            CustomerDebtIsRepaied vc = (CustomerDebtIsRepaied)(System.Enum.Parse(typeof(CustomerDebtIsRepaied), value.ToString(), true));
            switch (vc)
            {
                case CustomerDebtIsRepaied.No:
                    return "未结";
                case CustomerDebtIsRepaied.Yes:
                    return "已结";
                default:
                    // Numeric text with no named member parses without error and is echoed back
                    // here.
                    return value.ToString();
            }
        }

        /// <summary>
        /// 欠款是否已结清的枚举描述信息获取函数
        /// </summary>
        /// <param name="value">欠款是否已结清枚举对应的键值</param>
        /// <returns>欠款是否已结清枚举对应描述信息</returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            CustomerDebtIsRepaied vc = (CustomerDebtIsRepaied)(System.Enum.Parse(typeof(CustomerDebtIsRepaied), value.ToString(), true));
            switch (vc)
            {
                case CustomerDebtIsRepaied.No:
                    // Unsettled debts show black and settled ones green.
                    return "<font color='#000000'>未结</font>";
                case CustomerDebtIsRepaied.Yes:
                    return "<font color='green'>已结</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
