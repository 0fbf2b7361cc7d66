/*
 * Converts a PointCardType string into "自由消费卡" or "包月消费卡", with a second overload that adds HTML
 * markup. Both parse the input first and then switch on the member.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 会员划次卡类型 枚举转换器
    /// </summary>
    public class PointCardTypeConverter
    {
        /// <summary>
        /// 状态 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Parsing ignores case and accepts numbers, so "fixedconsume" gives "包月消费卡". Null
            // throws in ToString, and an empty or unknown name throws ArgumentException.
            PointCardType tp = (PointCardType)Enum.Parse(typeof(PointCardType), value.ToString(), true);
            switch (tp)
            {
                case PointCardType.FreeConsume:
                    return "自由消费卡";
                case PointCardType.FixedConsume:
                    return "包月消费卡";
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
            PointCardType st = (PointCardType)Enum.Parse(typeof(PointCardType), value.ToString(), true);
            switch (st)
            {
                // FreeConsume is wrapped in a black '#000000' font tag. A number that names no
                // member reaches the default and returns as given.
                case PointCardType.FreeConsume:
                    return "<font color='#000000'>自由消费卡</font>";
                case PointCardType.FixedConsume:
                    return "包月消费卡";
                default:
                    return value.ToString();
            }
        }
    }
}
