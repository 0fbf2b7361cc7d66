/*
 * Converts a DayAccountStatus value, given as a string, into "正常" or "已撤销", as plain text or in an
 * HTML font tag. Both overloads parse the input the same way.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 日结状态 枚举转换器
    /// </summary>
    public class DayAccountStatusConverter
    {
        /// <summary>
        /// 状态 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // The parse is case-insensitive and accepts numbers too, so "canceled" yields "已撤销".
            // Null throws in ToString, and an empty or unknown name throws ArgumentException.
            DayAccountStatus tp = (DayAccountStatus)Enum.Parse(typeof(DayAccountStatus), value.ToString(), true);
            switch (tp)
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
        /// 枚举值 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            // Canceled is tagged orange rather than grey, and Normal is green. Any other parsed
            // number comes back untagged, exactly as given.
            DayAccountStatus st = (DayAccountStatus)Enum.Parse(typeof(DayAccountStatus), value.ToString(), true);
            switch (st)
            {
                case DayAccountStatus.Normal:
                    return "<font color='green'>正常</font>";
                case DayAccountStatus.Canceled:
                    return "<font color='orange'>已撤销</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
