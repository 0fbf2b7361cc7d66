/*
 * Turns a log entry's operator type into a Chinese label. Every method parses the text
 * case-insensitively into OperatorType and switches on it. Convert_Value_ToText gives a neutral
 * label, Convert_Value_ToText2 addresses a member in the second person, and the two-argument
 * overload wraps the neutral label in a black font tag.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.GiftShop
{
    /// <summary>
    /// 日志对象的操作人类型
    /// </summary>
    public class OperatorTypeConverter
    {
        /// <summary>
        /// 日志对象的操作人类型的枚举描述信息获取函数
        /// </summary>
        /// <param name="value">日志对象的操作人类型枚举对应的键值</param>
        /// <returns>日志对象的操作人类型的枚举对应描述信息</returns>
        public static string Convert_Value_ToText(string value)
        {
            // There is no null or empty guard. Null throws NullReferenceException at
            // value.ToString(), and empty or unknown text throws ArgumentException.
            OperatorType vc = (OperatorType)(System.Enum.Parse(typeof(OperatorType), value.ToString(), true));
            switch (vc)
            {
                case OperatorType.Member:
                    return "会员";
                case OperatorType.ShopOperator:
                    return "商家";
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Uses the same parsing as Convert_Value_ToText but words the result for text shown to the
        /// member: Member becomes 您, while ShopOperator keeps 商家.
        /// </summary>
        public static string Convert_Value_ToText2(string value)
        {
            OperatorType vc = (OperatorType)(System.Enum.Parse(typeof(OperatorType), value.ToString(), true));
            switch (vc)
            {
                case OperatorType.Member:
                    return "您";
                case OperatorType.ShopOperator:
                    return "商家";
                default:
                    // Numeric text outside the named members parses but matches no case, so the
                    // input is echoed.
                    return value.ToString();
            }
        }

        /// <summary>
        /// 日志对象的操作人类型的枚举描述信息获取函数
        /// </summary>
        /// <param name="value">日志对象的操作人类型枚举对应的键值</param>
        /// <returns>日志对象的操作人类型枚举对应描述信息</returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            OperatorType vc = (OperatorType)(System.Enum.Parse(typeof(OperatorType), value.ToString(), true));
            switch (vc)
            {
                case OperatorType.Member:
                    // Both operator types use the same black color, so only the label differs.
                    return "<font color='#000000'>会员</font>";
                case OperatorType.ShopOperator:
                    return "<font color='#000000'>商家</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
