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
        /// HTML 解码（把 HtmlEncode 保存的文本还原后显示或再编辑）；null 得空串。
        /// </summary>
        public static string HtmlDecode(string source)
        {
            return HttpUtility.HtmlDecode(source ?? string.Empty);
        }

        /// <summary>
        /// 字符串的字节长度：汉字等双字节字符占两位，其余占一位；null 为 0。
        /// </summary>
        public static int GetStrBytes(string source)
        {
            if (source == null) return 0;
            int len = 0;
            foreach (char c in source)
            {
                len += c > 0xFF ? 2 : 1;
            }
            return len;
        }
    }
}
