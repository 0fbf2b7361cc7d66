/*
 * Reads query string values of the current request, as trimmed text or as integers.
 */
using System.Web;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 读取当前请求参数的帮助类。
    /// </summary>
    public partial class ContextHelper
    {
        /// <summary>
        /// 查询字符串参数；不存在时为空字符串。
        /// </summary>
        public string GetStringFromQueryString(string name)
        {
            string value = HttpContext.Current.Request.QueryString[name];
            return value == null ? string.Empty : value.Trim();
        }

        /// <summary>
        /// 整数查询字符串参数；不存在或不是整数时为 -1。
        /// </summary>
        public int GetIntFromQueryString(string name)
        {
            int value;
            // A literal -1 in the query can't be told apart from a missing or non-numeric value.
            // Spaces around a number are trimmed before parsing.
            return int.TryParse(GetStringFromQueryString(name), out value) ? value : -1;
        }
    }
}
