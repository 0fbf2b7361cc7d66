using System.Web;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 字符串工具。
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// HTML 编码（保存用户输入的文本前调用）；null 得空串。
        /// </summary>
        public static string HtmlEncode(string source)
        {
            return HttpUtility.HtmlEncode(source ?? string.Empty);
        }

        /// <summary>
        /// HTML 解码（把保存时编码的文本还原后显示在输入框里）；null 得空串。
        /// </summary>
        public static string HtmlDecode(string source)
        {
            return HttpUtility.HtmlDecode(source ?? string.Empty);
        }

        /// <summary>
        /// 字符串的字节长度：双字节字符（汉字等）计 2，其余计 1（与数据库 varchar 字段长度相比较）。
        /// </summary>
        public static int GetStrBytes(string source)
        {
            int length = 0;
            foreach (char c in source ?? string.Empty)
            {
                length += c > 127 ? 2 : 1;
            }
            return length;
        }

    }
}
