/*
 * Turns a ShopStatus string into "启用" or "停用", as plain text or in an HTML font tag. Each overload
 * parses the value before switching on it.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 门店状态 枚举转换器
    /// </summary>
    public class ShopStatusConverter
    {
        /// <summary>
        /// 枚举值 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Names are matched without regard to case and numeric strings parse too, so
            // "Disabled" and "disabled" both give "停用". Null throws in ToString, and empty or
            // unknown names throw ArgumentException.
            ShopStatus st = (ShopStatus)Enum.Parse(typeof(ShopStatus), value.ToString(), true);
            switch (st)
            {
                case ShopStatus.Enabled:
                    return "启用";
                case ShopStatus.Disabled:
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
            // Enabled renders green and Disabled light grey. The default branch returns the input
            // with no tag.
            ShopStatus st = (ShopStatus)Enum.Parse(typeof(ShopStatus), value.ToString(), true);
            switch (st)
            {
                case ShopStatus.Enabled:
                    return "<font color='green'>启用</font>";
                case ShopStatus.Disabled:
                    return "<font color='#aaaaaa'>停用</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
