/*
 * Maps a navigation item position code to its header or footer display text. Any other value, null
 * included, is returned as given.
 */
namespace PRINENOR.Modules.Portal.Core.Enums.NavMenuItem.Converter
{
    /// <summary>
    /// 导航菜单位置：值转为显示文字（未知的值原样返回）
    /// </summary>
    public class ItemTypeConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            switch (value)
            {
                case ItemType.Header:
                    return "顶部导航";
                case ItemType.Footer:
                    return "底部导航";
            }
            return value;
        }
    }
}
