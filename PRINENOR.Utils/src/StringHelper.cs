using System.Text;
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
        /// HTML 解码（把保存时编码过的文本还原后显示在输入框中）；null 得空串。
        /// </summary>
        public static string HtmlDecode(string source)
        {
            return HttpUtility.HtmlDecode(source ?? string.Empty);
        }

        /// <summary>
        /// 字符串的字节长度（按 GB2312 计，一个汉字两个字节），与数据库 varchar 字段的长度相比；null 为 0。
        /// </summary>
        public static int GetStrBytes(string source)
        {
            return string.IsNullOrEmpty(source) ? 0 : Encoding.GetEncoding("gb2312").GetByteCount(source);
        }
    }
}
