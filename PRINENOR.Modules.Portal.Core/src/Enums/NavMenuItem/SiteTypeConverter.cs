/*
 * Maps a site code to its desktop or mobile display text. Values other than "1" and "2", null
 * included, pass through unchanged.
 */
namespace PRINENOR.Modules.Portal.Core.Enums.NavMenuItem.Converter
{
    /// <summary>
    /// 导航菜单所属站点：值转为显示文字（未知的值原样返回）
    /// </summary>
    public class SiteTypeConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            switch (value)
            {
                case SiteType.PC:
                    return "电脑网站";
                case SiteType.Mobile:
                    return "手机网站";
            }
            return value;
        }
    }
}
