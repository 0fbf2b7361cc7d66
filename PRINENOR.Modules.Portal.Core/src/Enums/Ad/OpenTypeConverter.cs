/*
 * Maps an ad link target from OpenType to its display text by exact, case-sensitive match, so
 * "_BLANK" or null is returned unchanged.
 */
namespace PRINENOR.Modules.Portal.Core.Enums.Ad.Converter
{
    /// <summary>
    /// 广告链接的打开方式：值转为显示文字（未知的值原样返回）
    /// </summary>
    public class OpenTypeConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            switch (value)
            {
                case OpenType.Blank:
                    return "新窗口";
                case OpenType.Self:
                    return "原窗口";
            }
            return value;
        }
    }
}
