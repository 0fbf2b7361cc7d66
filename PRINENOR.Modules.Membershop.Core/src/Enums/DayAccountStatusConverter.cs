/*
 * Turns a stored day-closing status into a Chinese label, normal or cancelled. Both overloads
 * parse the text case-insensitively into DayAccountStatus, and the second wraps the label in a
 * colored font tag for HTML pages.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// 日结状态（DayAccountStatusEnum）
    /// </summary>
    public class DayAccountStatusConverter
    {
        /// <summary>
        /// 日结状态的枚举描述信息获取函数
        /// </summary>
        /// <param name="value">日结状态枚举对应的键值</param>
        /// <returns>日结状态的枚举对应描述信息</returns>
        public static string Convert_Value_ToText(string value)
        {
            // Nothing is checked first. Null throws NullReferenceException at value.ToString(),
            // and empty text throws ArgumentException from Enum.Parse.
            DayAccountStatus vc = (DayAccountStatus)(System.Enum.Parse(typeof(DayAccountStatus), value.ToString(), true));
            switch (vc)
            {
                case DayAccountStatus.Normal:
                    return "正常";
                case DayAccountStatus.Canceled:
                    return "已撤销";
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// 日结状态的枚举描述信息获取函数
        /// </summary>
        /// <param name="value">日结状态枚举对应的键值</param>
        /// <returns>日结状态枚举对应描述信息</returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            DayAccountStatus vc = (DayAccountStatus)(System.Enum.Parse(typeof(DayAccountStatus), value.ToString(), true));
            switch (vc)
            {
                case DayAccountStatus.Normal:
                    // Normal is green and cancelled is orange. Other parsed values return the raw
                    // input without markup.
                    return "<font color='green'>正常</font>";
                case DayAccountStatus.Canceled:
                    return "<font color='orange'>已撤销</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
