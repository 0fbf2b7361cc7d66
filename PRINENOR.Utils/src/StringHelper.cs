using System.Web;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 字符串工具。
    /// </summary>
    public static partial class StringHelper
    {
        /// <summary>
        /// HTML 编码（保存用户输入的文本前调用）；null 得空串。
        /// </summary>
        public static string HtmlEncode(string source)
        {
            return HttpUtility.HtmlEncode(source ?? string.Empty);
        }
    }
}
