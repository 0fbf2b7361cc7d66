/*
 * Maps a BillStatus value, passed as a string, to its Chinese label. One overload returns plain
 * text and the other wraps the same label in an HTML font tag. Both parse the input the same way
 * and keep no state.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 赠品单状态 枚举转换器
    /// </summary>
    public class BillStatusConverter
    {
        /// <summary>
        /// 赠品单状态 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Parsing ignores case and also accepts numeric strings, so "normal" yields "正常". Null
            // input throws in ToString before the parse, and an empty or unknown name makes
            // Enum.Parse throw ArgumentException.
            BillStatus tp = (BillStatus)Enum.Parse(typeof(BillStatus), value.ToString(), true);
            switch (tp)
            {
                case BillStatus.Normal:
                    return "正常";
                case BillStatus.Canceled:
                    return "已撤";
                default:
                    return value.ToString();
            }
        }


        /// <summary>
        /// 枚举值 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            // Normal is coloured green and Canceled light grey. A number that names no member
            // reaches the default branch and comes back as the raw input, with no tag.
            BillStatus st = (BillStatus)Enum.Parse(typeof(BillStatus), value.ToString(), true);
            switch (st)
            {
                case BillStatus.Normal:
                    return "<font color='green'>正常</font>";
                case BillStatus.Canceled:
                    return "<font color='#aaaaaa'>已撤</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
