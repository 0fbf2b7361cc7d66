/*
 * Converts a PointCardEnableRule string into "即时生效" or "月初生效", as plain text or as HTML font
 * markup. Each overload parses the value into the enum first and then chooses the label.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 会员划次卡生效规则 枚举转换器
    /// </summary>
    public class PointCardEnableRuleConverter
    {
        /// <summary>
        /// 生效规则 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Enum.Parse ignores case and reads numbers as well, so "enable_nextmonth" yields
            // "月初生效". Null throws in ToString, and an empty or unknown name throws
            // ArgumentException.
            PointCardEnableRule tp = (PointCardEnableRule)Enum.Parse(typeof(PointCardEnableRule), value.ToString(), true);
            switch (tp)
            {
                case PointCardEnableRule.Enable_Immediate:
                    return "即时生效";
                case PointCardEnableRule.Enable_NextMonth:
                    return "月初生效";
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
            // Immediate rules show green and next-month rules light grey. Numbers that name no
            // member return the original string.
            PointCardEnableRule st = (PointCardEnableRule)Enum.Parse(typeof(PointCardEnableRule), value.ToString(), true);
            switch (st)
            {
                case PointCardEnableRule.Enable_Immediate:
                    return "<font color='green'>即时生效</font>";
                case PointCardEnableRule.Enable_NextMonth:
                    return "<font color='#aaaaaa'>月初生效</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
