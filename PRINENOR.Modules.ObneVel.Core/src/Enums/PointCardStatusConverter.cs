/*
 * Turns a PointCardStatus string into "启用" or "停用", as plain text or wrapped in an HTML font tag.
 * Both overloads parse before they switch.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 会员划次卡状态 枚举转换器
    /// </summary>
    public class PointCardStatusConverter
    {
        /// <summary>
        /// 状态 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Case-insensitive parsing lets "enabled" select "启用". Null fails in ToString, empty
            // or unknown names throw ArgumentException, and undefined numbers fall to the default.
            PointCardStatus st = (PointCardStatus)Enum.Parse(typeof(PointCardStatus), value.ToString(), true);
            switch(st)
            {
                case PointCardStatus.Enabled:
                    return "启用";
                case PointCardStatus.Disabled:
                    return "停用";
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
            // Enabled cards are tagged green and Disabled cards light grey. The default branch
            // returns the input without markup.
            PointCardStatus st = (PointCardStatus)Enum.Parse(typeof(PointCardStatus), value.ToString(), true);
            switch (st)
            {
                case PointCardStatus.Enabled:
                    return "<font color='green'>启用</font>";
                case PointCardStatus.Disabled:
                    return "<font color='#aaaaaa'>停用</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
