/*
 * Reads one query-string value from the current request, giving an empty string when the name is
 * absent.
 */
using System.Web;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 读取当前请求的参数。
    /// </summary>
    public static class RequestHelper
    {
        /// <summary>
        /// 查询串参数的值；没有该参数时得空串。
        /// </summary>
        public static string GetStringFromQueryString(string name)
        {
            return HttpContext.Current.Request.QueryString[name] ?? string.Empty;
        }
    }
}
