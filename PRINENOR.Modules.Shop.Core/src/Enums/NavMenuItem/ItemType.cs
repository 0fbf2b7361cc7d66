/*
 * Defines the navigation menu position codes and the link open-mode codes as string constants.
 * Each set has a GetList and a converter class that maps a code to its Chinese label. Both
 * converters fall back to returning the input, so an unrecognised or null code passes through as
 * is.
 */
using System.Collections.Generic;

namespace PRINENOR.Modules.Shop.Core.Enums.NavMenuItem
{
    /// <summary>
    /// 导航菜单项的位置：1-主导航（刷新网站时生成 /shop/include/mainnav_items.aspx） 2-底部导航
    /// </summary>
    public class ItemType
    {
        public const string MainNav = "1";
        public const string FooterNav = "2";

        public static List<string> GetList()
        {
            return new List<string> { MainNav, FooterNav };
        }
    }

    /// <summary>
    /// 打开方式：0-本窗口 1-新窗口
    /// </summary>
    public class OpenType
    {
        /// <summary>
        /// These are strings, so stored values must be exactly "0" or "1" to match in comparisons
        /// and in the converter switch.
        /// </summary>
        public const string Self = "0";
        public const string Blank = "1";

        public static List<string> GetList()
        {
            return new List<string> { Self, Blank };
        }
    }
}

namespace PRINENOR.Modules.Shop.Core.Enums.NavMenuItem.Converter
{
    public class ItemTypeConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            switch (value)
            {
                case ItemType.MainNav: return "主导航";
                case ItemType.FooterNav: return "底部导航";
                default: return value;
            }
        }
    }

    public class OpenTypeConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            switch (value)
            {
                case OpenType.Self: return "本窗口";
                case OpenType.Blank: return "新窗口";
                default: return value;
            }
        }
    }
}
