/*
 * Turns article status codes from Status into display text, either plain or wrapped in a colored
 * font tag for HTML pages.
 */
namespace PRINENOR.Modules.Portal.Core.Enums.Article
{
    /// <summary>
    /// 文章枚举的转换（页面以 Converter.StatusConverter 调用）
    /// </summary>
    public class Converter
    {
        /// <summary>
        /// 文章状态：值转为显示文字（未知的值原样返回）
        /// </summary>
        public class StatusConverter
        {
            /// <summary>
            /// Matches only "1", "2" or "3" exactly; any other value, null included, is returned as
            /// given.
            /// </summary>
            public static string Convert_Value_ToText(string value)
            {
                switch (value)
                {
                    case Status.UnReleased:
                        return "未发布";
                    case Status.Released:
                        return "已发布";
                    case Status.Closed:
                        return "已关闭";
                }
                return value;
            }

            /// <summary>
            /// With showColor true, "1" gives grey text, "2" green and "3" red, each wrapped in a
            /// font tag; with false it gives the same plain text as the one-argument overload.
            /// </summary>
            public static string Convert_Value_ToText(string value, bool showColor)
            {
                switch (value)
                {
                    case Status.UnReleased:
                        return showColor ? "<font color='#aaaaaa'>未发布</font>" : "未发布";
                    case Status.Released:
                        return showColor ? "<font color='green'>已发布</font>" : "已发布";
                    case Status.Closed:
                        return showColor ? "<font color='red'>已关闭</font>" : "已关闭";
                }
                return value;
            }
        }
    }
}
